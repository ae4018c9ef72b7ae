using UnityEngine;

/// <summary>
/// Keeps a separately spawned particle on this UI element. It uses the rect's position as screen
/// coordinates and projects it through Particle Camera at the near clip plane.
/// </summary>
public class ExpEffectBase : MonoBehaviour
{
    public Transform trans_Particle;//粒子特效obj

    GameObject mainCamera;
    Transform trans_p;
    RectTransform rect;
    Vector3 worldPos;

    void Start()
    {
        mainCamera = GameObject.Find("Particle Camera");
        rect = GetComponent<RectTransform>();
        worldPos = mainCamera.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(rect.position.x, rect.position.y, mainCamera.GetComponent<Camera>().nearClipPlane));
        trans_p = Instantiate(trans_Particle);
        trans_p.position = worldPos;
    }

    void Update()
    {
        // Recomputed every frame so the particle follows the element as it moves.
        worldPos = mainCamera.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(rect.position.x, rect.position.y, mainCamera.GetComponent<Camera>().nearClipPlane));
        trans_p.position = worldPos;
    }

    void OnDestroy()
    {
        // The particle isn't parented to this object, so it must be destroyed here. trans_p is
        // null if the object is destroyed before Start has run.
        if (trans_p != null)
        {
            Destroy(trans_p.gameObject);
        }
    }
}
