/*
 * Creates the game camera at startup by instantiating the mobile camera prefab at
 * gameCameraPosition as a child of this object, and caches its GameCamera for GetCamera.
 */
using UnityEngine;

public class Game : MonoBehaviour {

    public GameObject gameCameraPC;
    public GameObject gameCameraMobile;

    public Vector3 gameCameraPosition;

    private GameCamera gameCamera;

    public Game()
    {
    }

    public GameCamera GetCamera()
    {
        return gameCamera;
    }


    private void Awake()
    {
        GameObject cameraObject = Instantiate(gameCameraMobile, gameCameraPosition, Quaternion.identity, transform);
        gameCamera = cameraObject.GetComponent<GameCamera>();
    }
}
