/*
 * Wires two UI buttons to FishNet networking. Hosting starts the server and then a client
 * connection in the same instance, while joining starts only the client.
 */
using FishNet;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MultiplayerMenu : MonoBehaviour
{
    public Button hostButton;
    public Button joinButton;

    // Start is called before the first frame update
    void Start()
    {
        hostButton.onClick.AddListener(() => Host());
        joinButton.onClick.AddListener(() => Join());
    }

    public static void Host()
    {
        InstanceFinder.ServerManager.StartConnection();
        Join();
    }

    public static void Join()
    {
        InstanceFinder.ClientManager.StartConnection();
    }

    public void SetScene(int index)
    {
        // Loads a scene by its build index.
        SceneManager.LoadScene(index);
    }
}
