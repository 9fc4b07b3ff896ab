using UnityEngine;
using PathologicalGames;

/// <summary>
/// Spins the ball while waiting for a fling, and keeps its shadow projector fixed in rotation and
/// offset.
/// </summary>
public class BallScript : MonoBehaviour
{
    [SerializeField]
    private GameObject ShadowProjector;
    private Quaternion OrgRotation;
    private Vector3 OrgPosition;

    private float rotationAmount = 45.0f;

    // Use this for initialization
    void Start()
    {
        OrgRotation = ShadowProjector.transform.rotation;
        // Stores the parent-to-projector offset in world space so LateUpdate can cancel the spin.
        OrgPosition = ShadowProjector.transform.parent.transform.position - ShadowProjector.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (Level.getInstance() != null && Level.getInstance().LevelState == Level.GameState.WaitingForFling)
        {
            transform.Rotate(0, rotationAmount * Time.deltaTime, 0);
        }
    }

    /// <summary>
    /// The ball's contacts reach the level as bounces; the level counts only those while falling.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        Level.getInstance().BallBounced();
    }

    /// <summary>
    /// Runs after the rotation in Update, so each frame the projector is put back to its start
    /// angle and offset.
    /// </summary>
    void LateUpdate()
    {
        ShadowProjector.transform.rotation = OrgRotation;
        ShadowProjector.transform.position = ShadowProjector.transform.parent.position - OrgPosition;
    }
}
