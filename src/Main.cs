using UnityEngine;

public class Main : MonoBehaviour
{
    public const int BASE_WIDTH = 640;
    public const int BASE_HEIGHT = 960;

    // Use this for initialization
    private void Start()
    {
        // GameManager is added only when the object does not already carry one, for example from
        // the prefab.
        if (this.gameObject.GetComponent<GameManager>() == null)
        {
            this.gameObject.AddComponent<GameManager>();
        }
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
