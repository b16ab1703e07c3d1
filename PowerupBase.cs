/*
 * Base class for powerups: it tracks an active flag and a done flag, keeps the object at the
 * kart's position each frame, and plays a random sound clip when sound effects are on. The base
 * flags activate at most once, because Deactivate sets isDone and Activate then does nothing.
 */
using UnityEngine;
using System;

public class PowerupBase : MonoBehaviour {
    public bool isActivated;
    public bool isDone;
    public AudioClip[] soundClips;
    protected AudioSource audioSource;
    
    public PowerupActivationType activationType;
    public int activationOrder;

    public Ragdoll ragDoll;
    public KartController kart;

    protected FollowTransform cameraController;
    
    protected void playSound()
    {
        if (0 < soundClips.Length && PlayerData.current.SfxEnabled && audioSource)
        {
            // Random.Range with ints leaves out the upper bound, so any valid clip index can be
            // picked.
            audioSource.PlayOneShot(soundClips[UnityEngine.Random.Range(0, soundClips.Length)]);
        }
    }
    
    public virtual void Start()
    {
        this.isDone = false;
        this.isActivated = false;
        cameraController = Camera.main.GetComponent<FollowTransform>();
        audioSource = this.GetComponent<AudioSource>();
    }

    public virtual void Update()
    {
        if (kart)
        {
            this.transform.position = kart.transform.position;
        }
    }

    public virtual void Activate()
    {
        if (!isDone && !isActivated)
        {
            isActivated = true;
        }
    }

    public virtual void Deactivate()
    {
        this.isActivated = false;
        this.isDone = true;
    }
}
