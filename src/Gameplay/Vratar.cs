/*
 * Slides this object back and forth along x every frame. When a ball tagged tag_ball hits it, the
 * ball is retagged as tag_bad_ball and target is cleared.
 */
using UnityEngine;

public class Vratar : MonoBehaviour
{
    public Transform target;

    Vector3 vel;
    public string tag_ball = "ball";
    public string tag_bad_ball = "ball DROPED";
    public float reaction_time = .2f;

    void Start()
    {
    }

    private void Update()
    {
        TryCatchBall();
    }

    /// <summary>Найти цель</summary>
    void FindBall()
    {
        GameObject[] gs = GameObject.FindGameObjectsWithTag(tag_ball);
        if (gs.Length == 0)
            return;

        target = gs[0].transform;
        foreach (GameObject g in gs)
        {
            if (Vector3.Distance(g.transform.position, transform.position) <
                Vector3.Distance(target.position, transform.position))
                target = g.transform;
        }
    }

    void CheckActuality()
    {
        if (!target)
            return;
        if (target.position.z > transform.position.z)
        {
            target.tag = tag_bad_ball;
            target = null;
        }
    }

    void TryCatchBall()
    {
        // PingPong(Time.time * 3, 4) runs from 0 to 4 and back at 3 units per second, so x sweeps
        // from -2 to 2. At Time.time 2 it gives 2, so x is 0, while y and z stay put.
        transform.position = new Vector3(
            -2 + Mathf.PingPong(Time.time * 3f, 4),                       // x
            transform.position.y,                                         // y
            transform.position.z);                                        // z
    }

    private void OnCollisionEnter(Collision collision)
    {
        GameObject g = collision.gameObject;

        // Only tag_ball balls are retagged; a ball already tagged tag_bad_ball is left as it is.
        if (g.tag == tag_ball)
        {
            g.tag = tag_bad_ball;
            target = null;
        }
    }
}
