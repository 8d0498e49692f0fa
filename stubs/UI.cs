// Stand-in for Unity's events, UI and scene loading (UnityEngine.Events: UnityEvent, UnityAction;
// UnityEngine.UI: Button; UnityEngine.SceneManagement: SceneManager; UnityEngine.Serialization, only imported).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		UnityAction listeners;

		public void AddListener(UnityAction call) => listeners += call;
		public void Invoke() => listeners?.Invoke();
	}
}

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		public UnityEvent onClick = new UnityEvent();
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// The build settings' scene list: what builds each scene, by build index.
		public static readonly Dictionary<int, System.Action> scenes = new Dictionary<int, System.Action>();

		public static void LoadScene(int sceneBuildIndex)
		{
			if (!scenes.TryGetValue(sceneBuildIndex, out var build))
			{
				Debug.LogError("Cannot load scene: Invalid scene name (empty string) and invalid build index " + sceneBuildIndex);
				return;
			}
			foreach (var o in Engine.objects.ToList()) o.DestroyNow();
			Engine.pending.Clear();
			build();
		}
	}
}

namespace UnityEngine.Serialization { }
