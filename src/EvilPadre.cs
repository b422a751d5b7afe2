/*
 * Walks a character through the point waypoints. The Move coroutine starts after a delay, calls
 * MoveToNextPoint, and then waits a time that scales with the remaining distance. Meanwhile Update
 * passes that distance to the animator and turns the character toward the current point. The
 * waypoint index advances only within 2 units and wraps to the first point, and the walk stops at
 * the end unless loopWalk is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JacobGames.SuperInvoke;

public class EvilPadre : MonoBehaviour
{
    public Transform[] point;
    Animator animator;
    public float reachLastPoint;
    public float distance;
    public bool moveOnStart;
    public float startDelay;
    public bool loopWalk;
    bool isWalking;
    bool isIdle;
    bool isAlive;
    Quaternion rotationToPoint;

    public int nextPoint;

    private void Awake() {
        if (animator == null) {
            animator = gameObject.GetComponent<Animator>();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        isAlive = true;
        nextPoint = 0;

        if (moveOnStart) {
            StartToMove(startDelay);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
        // point must not be empty, since Update indexes point[nextPoint] every frame from the
        // start.
        distance = Vector3.Distance(gameObject.transform.position, point[nextPoint].transform.position);
        animator.SetFloat("Distance", distance);

        if (isWalking) {
            rotationToPoint = Quaternion.LookRotation(point[nextPoint].transform.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, rotationToPoint, 2f * Time.deltaTime);
            
        }
    }

    public void StartToMove(float delay) {
        SuperInvoke.Run(() =>
        {
            StartCoroutine("Move");
        }, delay);
    }

    public void StopMove(float delay) {
        SuperInvoke.Run(() =>
        {
            // Clearing isAlive also ends the Move loop if the coroutine is still running.
            isAlive = false;
            isIdle = true;
            StopCoroutine("Move");
            animator.SetBool("Walk", false);
        }, delay);
        
    }

    public void MoveToNextPoint() {
        Debug.Log("EvilPadre is moving to point: " + nextPoint);
        if (point.Length == 0) {
            Debug.LogError("No Path points Set!!!");
        }

        animator.SetBool("Walk", true);
        // The wait is a quarter of the straight-line distance, in seconds. A point 8 units away
        // gives a 2-second wait before the next step.
        reachLastPoint = Vector3.Distance(gameObject.transform.position, point[nextPoint].transform.position)/4;
        isWalking = true;

        // distance is the value Update measured this frame, so the index moves on only after the
        // character has come within 2 units of the current point.
        if (distance < 2) {
            nextPoint++;
            if (nextPoint >= point.Length) {
                nextPoint = 0;

                if (!loopWalk) {
                    isIdle = true;
                }
            }
        }
    }

    /// <summary>
    /// Steps MoveToNextPoint, waits, then clears isWalking so the next pass advances again. Once
    /// isIdle is set the stepping branch is skipped and the isIdle branch stops the walk animation.
    /// </summary>
    IEnumerator Move() {
        while (isAlive) {

            if (!isWalking && !isIdle) {
                MoveToNextPoint();
                yield return new WaitForSeconds(reachLastPoint);
                isWalking = false;
            }
            else if (isIdle) {
                animator.SetBool("Walk", false);
                isWalking = true;
            }
            yield return null;
        }
        yield return null;
    }
}
