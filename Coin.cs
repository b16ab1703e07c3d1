/*
 * Animates, attracts and collects pooled coin pickups. A coin returns itself to a static queue
 * when it is touched by a kart limb or a same-layer collider, or when it falls 32 units behind the
 * camera. Create hands a queued coin back out, moved and reset, or returns null so the caller
 * builds a new one from the prefab. Frame ids, one particle system and one sound player are static
 * and are set up by the first coin that starts. While the kart's suckCoins flag is on, uncollected
 * coins near the driver's head are pulled toward it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Coin : MonoBehaviour {
    private static Queue<Coin> freeCoins = new Queue<Coin>();

    public static Coin Create(Vector3 position)
    {
        // Null tells the caller to instantiate a new coin; a queued coin whose object was
        // destroyed is dropped the same way.
        if (freeCoins.Count == 0) {
            return null;
        }

        Coin coin = freeCoins.Dequeue();

        if (!coin) {
            return null;
        }

        coin.isCollected = false;
        // The coin sits under its prefab root, so the root is what gets moved.
        coin.transform.parent.position = position;
        coin.currentFrame = 0;
        coin.frameTime = coin.animationSpeed;
        coin.originalPosition = position;

        return coin;
    }

    public Transform particleSystemPrefab;
    private static ParticleSystem sharedParticleSystem;
    private static SfxPlayer sharedSfx;

    private static int[] frames;

    public int currentFrame;
    public float animationSpeed;
  
    public float baseScale = 0.125f;
    public float firstFrameTime = 1.0f;

    private float frameTime;
    private int animDir = 0;

    public Level level;

    public bool isCollected;
    public tk2dSprite sprite;

    private Vector3 originalPosition;
    
    private void Start()
    {
        if (null == frames)
        {
            frames = new int[5];

            for(int i = 0; i < frames.Length; i++)
            {
                frames[i] = sprite.collection.GetSpriteIdByName("Coin_"+(i+1));
            }
        }

        if (!sharedParticleSystem)
        {
            sharedParticleSystem = ((Transform)Instantiate(particleSystemPrefab)).GetComponent<ParticleSystem>();
        }

        if (null == sharedSfx) {
          sharedSfx = GameObject.Find("CoinSounds").GetComponent<SfxPlayer>();
        }
        
        originalPosition = transform.position;
    }

    private void Update()
    {

        sprite.renderer.enabled = !isCollected;
            
        if (!isCollected)
        {
          if(Game.CurrentGame.CurrentKart.suckCoins)
          {

            var pos = transform.parent.position;
            pos.z = 0;

            var headPos = Game.CurrentGame.CurrentKart.driver.headBody.transform.position;
            headPos.z = 0;
            
            if (Vector3.Distance(pos, headPos) < StuntSettings.Instance.CoinSuckRadius)
            {
              var headDiff = headPos - pos;
              headDiff.Normalize();
          
              // Moves 400 units per second straight toward the head in the XY plane; outside the
              // radius the coin eases 25% of the way back to its start each frame.
              pos += headDiff * Time.deltaTime * 400f;
            }
            else
            {
              
              pos = Vector3.Lerp(pos, originalPosition, .25f);
            }

            pos.z = transform.position.z;
            
            transform.parent.position = pos;
          }
          
          if (transform.position.x < Camera.main.transform.position.x - 32)
          {
            // isCollected is set before enqueuing, so neither this branch nor the trigger can
            // queue the same coin twice.
            isCollected = true;
            freeCoins.Enqueue(this);
          }

            frameTime -= Time.deltaTime;
    
            // Frames ping-pong over the five ids as 0,1,2,3,4,3,2,1,0,1…; frame 0 is held for
            // firstFrameTime and every other frame for animationSpeed.
            if(frameTime <= 0)
            {
                if(currentFrame == 0)
                {
                    animDir = 1;
                }
                if(currentFrame == frames.Length-1)
                {
                    animDir = -1;
                }
                
                currentFrame += animDir;
                
                frameTime = (currentFrame == 0 ? firstFrameTime : animationSpeed);
                
                //Flip sprite frame
                Vector3 scale = sprite.scale;
                // A negative animDir mirrors the sprite on the way back down.
                scale.x = baseScale * animDir;
                scale.y = baseScale;

                sprite.scale = scale;

                sprite.spriteId = frames[currentFrame];
            }
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (!isCollected) {
            if (null != collider.transform.parent.GetComponent<Limb>() ||
                collider.gameObject.layer == gameObject.layer) {
                level.scoreCounter.CollectCoin();
                isCollected = true;
                freeCoins.Enqueue(this);

                if (sharedParticleSystem) {
                  sharedParticleSystem.transform.position = transform.position;
                  sharedParticleSystem.Emit(15);
                  sharedSfx.Play();
                }
            }
        }
    }
}
