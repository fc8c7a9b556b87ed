/*
 * Chooses and applies an impulse shot for a computer-controlled coin. Shoot fires at the first
 * target in order that has a clear sphere-cast path. Failing that, it turns the sensors toward
 * aiLook and fires at a random clear random-target direction with random strength. If none is
 * clear, it fires along the blocked direction that reached farthest. The IsShoot methods hand
 * their direction back through the shared direction field.
 */
using System.Collections.Generic;
using UnityEngine;

public class WBAI : MonoBehaviour
{
    Rigidbody coin;
    Transform coinTransform;
    RaycastHit hit;
    /// <summary>
    /// 1024 is 1 &lt;&lt; 10, a mask that selects layer 10 alone.
    /// </summary>
    LayerMask lmn = 1024;

    public Transform[] targets;
    public Transform[] randTargets;
    public Transform sensors;
    public Transform aiLook;

    public float forceMultiplier;

    Vector3 direction;

    float maxDistance;
    Vector3 maxDirection;

    List<Vector3> validDirections = new List<Vector3>();

    private void Awake()
    {
        coin = GetComponent<Rigidbody>();
        coinTransform = GetComponent<Transform>();
    }

    public bool IsShoot(Transform target)
    {
        direction = (target.position - coinTransform.position).normalized;
        // A sphere of radius 0.139 is swept over the full distance on the default layers; any hit
        // counts as blocked.
        if (Physics.SphereCast(coinTransform.position, 0.139f, direction, out hit, (target.position - coinTransform.position).magnitude))
        {
            return false;
        }
        return true;
    }
    public bool IsShootForRandom(Transform target)
    {
        direction = (target.position - coinTransform.position).normalized;
        if (Physics.SphereCast(coinTransform.position, 0.139f, direction, out hit, (target.position - coinTransform.position).magnitude, lmn))
        {
            // Keeps the blocked direction that travelled farthest before hitting, which Shoot uses
            // as its fallback.
            if (hit.distance > maxDistance)
            {
                maxDistance = hit.distance;
                maxDirection = direction;
            }
            return false;
        }
        return true;
    }
    public void Shoot()
    {
        for (int i = 0; i < targets.Length; i++)
        {
            if (IsShoot(targets[i]))
            {
                // direction was set by the IsShoot call just above, so the two calls must stay
                // together.
                coin.AddForce(direction * forceMultiplier, ForceMode.Impulse);
                return;
            }
        }

        SetDirection();

        for (int i = 0; i < randTargets.Length; i++)
        {
            if (IsShootForRandom(randTargets[i]))
            {
                validDirections.Add(direction);
            }
        }
        if (validDirections.Count > 0)
        {
            // Strength is random between 1.8 and forceMultiplier; maxDistance is reset so the next
            // shot's fallback starts fresh.
            coin.AddForce(validDirections[Random.Range(0, validDirections.Count)] * Random.Range(1.8f, forceMultiplier), ForceMode.Impulse);
            validDirections.Clear();
            maxDistance = 0;
        }
        else
        {
            coin.AddForce(maxDirection * Random.Range(1.8f, forceMultiplier), ForceMode.Impulse);
            maxDistance = 0;
        }
    }

    public void SetDirection()
    {
        // Any targets parented under sensors move with this rotation before they are tested.
        sensors.LookAt(aiLook.position);
    }
}
