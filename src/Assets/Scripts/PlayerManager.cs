using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public static PlayerManager Instance;
    public string PlayerName { get; set; }

    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
    }
}
