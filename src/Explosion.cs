/*
 * Blasts fragment objects apart. It picks a random power, radius and explosion point near the
 * object. Then each piece with a Rigidbody gets physics turned on, an impulse explosion force and
 * its collider enabled.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    public float _ExploreRadiusMin;
    public float _ExploreRadiusMax;
    public float _ExplorePowerMin;
    public float _ExplorePowerMax;
    public float _ExplorePositionRadius;

    public void Explore(GameObject[] pieces)
    {
        float power = Random.Range(_ExplorePowerMin, _ExplorePowerMax);
        float radius = Random.Range(_ExploreRadiusMin, _ExploreRadiusMax);
        float randomLength = Random.Range(0f, _ExplorePositionRadius);
        // An angle from 0 to π and a length up to _ExplorePositionRadius place the point on the
        // horizontal plane at the object's height.
        float randomAngle = Random.Range(0f, Mathf.PI);

        Vector3 explosPosition =
            new Vector3(randomLength * Mathf.Sin(randomAngle) + transform.position.x, transform.position.y,
                randomLength * Mathf.Cos(randomAngle) + transform.position.z);


        foreach (GameObject s in pieces)
        {
            Rigidbody piece = s.GetComponent<Rigidbody>();
            // Pieces without a Rigidbody are skipped entirely, including their colliders.
            if (piece != null)
            {
                piece.isKinematic = false;
                piece.AddExplosionForce(power, explosPosition, radius, 0f, ForceMode.Impulse);
                s.GetComponent<Collider>().enabled = true;
            }
        }
    }
}
