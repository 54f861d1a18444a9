/*
 * Plays a random clip from aC at a random pitch whenever an object tagged tag_ball or tag_bad_ball
 * collides with this one.
 */
using UnityEngine;

public class SoundOnCollision : MonoBehaviour
{
    public AudioClip[] aC;

    public string tag_ball = "ball";
    public string tag_bad_ball = "ball DROPED";

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == tag_ball ||
            collision.gameObject.tag == tag_bad_ball)
        {
            // The colliding ball's own AudioSource plays the clip.
            collision.gameObject.GetComponent<AudioSource>().pitch = Random.Range(.8f, 1.3f);
            collision.gameObject.GetComponent<AudioSource>().PlayOneShot(aC[Random.Range(0, aC.Length)]);
        }
    }
}
