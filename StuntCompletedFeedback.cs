/*
 * Pops a stunt name onto the screen, grows it with a spring, eases it toward a resting position
 * and then shrinks it away. Finished instances are recycled through a static pool: GetNext resets
 * and reuses a pooled instance, and Hide returns an active one to the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;

public class StuntCompletedFeedback : MonoBehaviour
{
    /* multiply the length of the spring  transition by this */
    public float scaleMultiplier = 1.5f;
    /* how long the vfx lasts */
    public float lifeTime;
    /* the caption */
    public tk2dTextMesh nameCaption;
    /* the spring controlling the size change */
    public Spring scaleSpring;
    /* where the stamt feedback rests on the screen when completed */
    public Vector3 screenTargetPosition;
    /* is this stunt feedback on the screen? */
    public bool keepOnScreen = false;
    /* is it visible? */
    public bool isActive = false;

    /* timer for removing it */
    public float lifeTimer { get; set; }
    
    /* the object queue */
    private static Queue<StuntCompletedFeedback> objectPool = new Queue<StuntCompletedFeedback>();

    /* Gets an object from the queue */
    public static StuntCompletedFeedback GetNext() 
    {
        // An empty pool returns null, so the caller must supply a new instance.
        if(objectPool.Count == 0) 
        {
            return null;
        }

        var m = objectPool.Dequeue();
        
        m.reset();

        return m;
    }

    /* Hides the feedback */
    public void Hide() {
        // Only active instances are queued, so repeated Hide calls add an instance just once.
        if (isActive) 
        {
            objectPool.Enqueue(this);
        }

        isActive = false;
    }
    
    private void reset() 
    {
        // Each reuse restarts the lifetime and puts the caption back at zero scale.
        lifeTimer = lifeTime;

        scaleSpring.restLength = 0.03f;
        
        nameCaption.scale = Vector3.zero;
        
        isActive = true;
    }

    private void Start() {
        reset();
    }
  
    void Update() {
        if (!keepOnScreen) {
            lifeTimer -= Time.deltaTime;
        } else {
            lifeTimer = lifeTime;
        }

        // Leaving the Playing state zeroes the timer, so the feedback is hidden on the same frame.
        if (Game.CurrentGame.gameState != GameState.Playing)
        {
            lifeTimer = 0;
        }

        screenTargetPosition.z = -8f;

        // t falls from 1 to 0. With lifeTime 3, the last second (t below 0.33) sets the spring's
        // rest length to 0; before that, the feedback moves halfway to screenTargetPosition each
        // frame.
        float t = (lifeTimer / lifeTime); 
        if (t < 0.33f)
        {
            scaleSpring.restLength = 0f;
        }
        else
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, screenTargetPosition, 0.5f);
        }

        if (lifeTimer <= 0) 
        {
            Hide();
        }

        scaleSpring.Calculate();

        // Clamping keeps the caption scale from going negative when the spring overshoots.
        if (scaleSpring.currentLength < 0) 
        {
            scaleSpring.currentLength = 0;
        }
        
        nameCaption.scale = Vector3.one * scaleSpring.currentLength * scaleMultiplier;
        nameCaption.Commit();
    }
}
