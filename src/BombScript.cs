/*
 * When tapped while the level allows pickup, reports a bomb collection. Two physics steps later it
 * gives an outward impulse of force 2.5 to each collider within radius 1 that has a rigidbody.
 * Outside the tutorial it is then despawned into the "jack" pool. In the tutorial its renderer
 * hides for half a second, so the bomb stays in play.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

[RequireComponent(typeof(Transform))]
public class BombScript : MonoBehaviour
{
    private float radius = 1.0F;
    private float force = 2.5f;

    void OnPress()
    {
        HandleClick();
    }

    void HandleClick()
    {
        if (Level.getInstance().CanPickUpJacks)
        {
            Level.getInstance().CollectBomb();
            StartCoroutine(ExplodeObjects());
        }
    }

    IEnumerator ExplodeObjects()
    {
        // Skip two ticks to allow game to update positions array
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();

        Collider[] colliders = Physics.OverlapSphere(transform.position, radius);
        foreach (Collider c in colliders)
        {
            // Colliders without a rigidbody cannot take a force and are skipped.
            if (c.rigidbody == null)
            {
                continue;
            }

            // An upwards modifier of 0 adds no extra lift, so the push points straight out from
            // the bomb's position.
            c.rigidbody.AddExplosionForce(force, transform.position, radius, 0, ForceMode.Impulse);
        }

        if (Level.GameType != Level.GameModeType.TUTORIAL)
        {
            Destroy(this);

            SpawnPool jackSpawnPool = PoolManager.Pools["jack"];
            jackSpawnPool.Despawn(transform);
        }
        else
        {
            // Hide it briefly, then show it again
            renderer.enabled = false;
            
            StartCoroutine(ResetObjects());
        }
    }

    IEnumerator ResetObjects()
    {
        yield return new WaitForSeconds(0.5F);

        // Re-enable again
        renderer.enabled = true;
    }

    void DisableColliders()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
