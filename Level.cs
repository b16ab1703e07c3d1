using UnityEngine;
using System;

public class Level : MonoBehaviour
{
  public static Level Current { get; private set; }
  public static LevelChunk GetFirstChunk()
  {
    return Level.Current.levelChunks[Level.Current.firstChunkIndex];
  }
  /// <summary>
  /// How many chunks we have at any time.
  /// </summary>
  public int chunkCount = 10;

  public int firstChunkIndex;
  public int lastChunkIndex;

  public int chunkCounter;

  /// <summary>
  /// Distance between chunks to be removed, e.g. 8 = The 8th chunk will be removed.
  /// </summary>
  public int chunkRemoveDistance = 8;

  /// <summary>
  /// Road Y offset
  /// </summary>
  public float trackMeshYOffset;

  /// <summary>
  /// Materials for new level geometry 
  /// </summary>
  public Material[] materials;

  /// <summary>
  /// Road chunk prefab. Used to create chunk objects which make up the road.
  /// </summary>
  public Transform levelChunkPrefab;

  /// <summary>
  /// An array of chunks. Note: This is not a queue and is indexed based on the
  /// firstChunkIndex property.
  /// </summary>
  private LevelChunk[] levelChunks;

  public bool rebuildAll;

  /// <summary>
  /// Terrain variance: Min amount of terrain height 
  /// </summary>
  public float minVariance = -10;

  /// <summary>
  /// Terrain variance: Max amount of terrain height 
  /// </summary>
  public float maxVariance = 20;

  /// <summary>
  /// Frequency of terrain sine wave.
  /// </summary>
  public float sinFrequency = 100;

  /// <summary>
  /// Height of terrain sine wave.
  /// </summary>
  public float sinHeight = 10;

  /// <summary>
  /// Terrain ramping...
  /// </summary>
  public int rampRandomizerModulo = 13;

  ///<summary>
  ///How hilly/rampy the level should be.
  ///</summary>
  public float rampSharpness = 0.45f;

  ///<summary>
  ///How many chunks to use for a ramp.
  ///</summary>
  public int rampChunkCount = 4;
  ///<summary>
  ///Height of the ramp, chosen from this.
  ///</summary>
  public float minimumRampHeight = 10;

  ///<summary>
  ///Height of the ramp, chosen up til this point
  ///</summary>
  public float maximumRampHeight = 40;
  /// <summary>
  /// Minimum distance between ramps.
  /// </summary>
  public int minimumDistanceBetweenRamps = 8;

  /// <summary>
  /// What the transition between ramps is.
  /// </summary>
  public float maxSlope = 60;

  /// <summary>
  /// Terrain randomness
  /// </summary>
  public int seed;
  public static bool usePreferredSeed;
  public static int preferredSeed;
  public static System.Random Randomizer;

  public tk2dSpriteCollection propSpriteCollection;

  /// <summary>
  /// ScoreCounter prefab. Used to instantiate a new score counter and display
  /// the current score of the game.
  /// </summary>
  public Transform scoreCounterPrefab;

  public Transform coinPrefab;

  public Transform dustParticleEmitterPrefab;
  //CoinRandomizer.
  public int coinRandomizerModulo = 35;
  /// <summary>
  /// Score counter instance. Should never be null.
  /// </summary>
  public ScoreCounter scoreCounter;

  //slope randomness
  float t;
  public float baseAngle;

  private float currentTargetSlope;

  //Ramp generation.
  private float currentRampHeight;
  private bool doRamp;
  private int rampChunkCounter;
  private int chunksSinceLastChange;
  private float targetSlope;
  public Transform rampPrefab;

  //Hill generation.
  private int currentStateCounter;
  public enum HillGeneratorState { Downhill, Plateau, Chasm }
  private HillGeneratorState generatorState;

  public static ParticleSystem DustParticleSystem { get; private set; }

  private void Awake()
  {
    this.useGUILayout = false;
    coinGroups = GetComponents<CoinGroup>();
  }

  private void Start()
  {
    Current = this;

    if (usePreferredSeed)
    {
      seed = preferredSeed;
    }
    else
    {
      seed = UnityEngine.Random.seed;
    }

    Randomizer = new System.Random(seed);

    // Create the dust particle system.
    try
    {
      DustParticleSystem = ((Transform)Instantiate(dustParticleEmitterPrefab)).GetComponent<ParticleSystem>();
      DustParticleSystem.transform.parent = this.transform;
    }
    catch {}

    levelChunks = new LevelChunk[chunkCount];

    float oldBaseAngle = baseAngle;
    baseAngle = -1;

    for (int i = 0; i < chunkCount; i++)
    {
      float sin = Mathf.Sin(i);

      //
      // Create the level chunk.
      //
      levelChunks[i] = ((Transform) Instantiate(levelChunkPrefab)).GetComponent<LevelChunk>();
      levelChunks[i].level = this;
      levelChunks[i].SetSpriteSheet(propSpriteCollection.spriteCollection);
      levelChunks[i].ID = i;
      levelChunks[i].transform.parent = transform;

      //
      // Position the level chunk appropriately.
      //
      if (i > 0)
      {
        levelChunks[i - 1].nextChunk = levelChunks[i];
        levelChunks[i].transform.position = levelChunks[i - 1].transform.position + new Vector3(
            Mathf.Cos(levelChunks[i - 1].rotation * Mathf.Deg2Rad),
            Mathf.Sin(levelChunks[i - 1].rotation * Mathf.Deg2Rad),
          0)
          * LevelChunk.SCALE_X;
      }

      if (i > 2)
      {
        baseAngle = Mathf.Lerp(baseAngle, 20, .15f);
      }

      levelChunks[i].meshObject.GetComponent<MeshRenderer>().sharedMaterial = materials[0];

      levelChunks[i].rotation = -baseAngle;
      levelChunks[i].UpdateProp();
    }
    baseAngle = oldBaseAngle;

    firstChunkIndex = 0;
    lastChunkIndex = chunkCount - 1;

    rebuildAll = true;

    transform.position -= new Vector3(12, 0.6f, 0);
    targetSlope = -1;
  }

  public void Clear()
  {
    foreach (LevelChunk chunk in levelChunks)
    {
      Destroy(chunk.gameObject);
      levelChunks = null;
    }
  }

  private void Update()
  {
    if (rebuildAll)
    {
      rebuildAll = false;
      for (int i = 0; i < chunkCount; i++)
      {
        levelChunks[i].meshObject.RebuildMesh();
        levelChunks[i].level = this;
      }
    }

    t += Time.deltaTime;
    if (t > 0.2f)
    {
      t = 0f;
    }
  }

  /// <summary>
  /// Update the chunks based on x position of the player. Will remove chunks.
  /// </summary>
  public void UpdateChunks(float xPos)
  {
    if (xPos >= levelChunks[firstChunkIndex].transform.position.x + LevelChunk.SCALE_X * chunkRemoveDistance)
    {
      MoveLastToFirst();
      UpdateChunks(xPos);
    }
  }

  public float AverageY
  {
    get
    {
      float f = levelChunks[firstChunkIndex].transform.position.y + levelChunks[lastChunkIndex].transform.position.y;
      f *= .5f;
      return f;
    }
  }

  /// <summary>
  /// Moves the last chunk in the array to the first.
  /// </summary>
  public void MoveLastToFirst()
  {
    LevelChunk lastChunk = levelChunks[firstChunkIndex];
    LevelChunk firstChunk = levelChunks[lastChunkIndex];

    lastChunk.DestroyProp();

    lastChunk.nextChunk = null;
    firstChunk.nextChunk = lastChunk;

    lastChunk.UpdatePosition();
    firstChunk.UpdatePosition();

    firstChunkIndex = (int)Mathf.Repeat(firstChunkIndex + 1, chunkCount);
    lastChunkIndex = (int)Mathf.Repeat(firstChunkIndex + chunkCount - 1, chunkCount);

    chunksSinceLastChange++;

    float sin = Mathf.Sin(chunkCounter * sinFrequency) * sinHeight;

    //If it's time for a ramp, create a target.
    if (chunkCounter % minimumDistanceBetweenRamps == 0 && Randomizer.Next() % rampRandomizerModulo == 0)
    {
      Debug.Log("Creating ramp");
      doRamp = true;
    }

    lastChunk.UpdateProp();

    if (!doRamp)
    {
      if (Randomizer.Next() % 6 != 0)
        targetSlope = Randomizer.Next((int)(minVariance * 10), (int)(maxVariance * 10)) * .1f - sin;

      currentTargetSlope = Mathf.Lerp(currentTargetSlope, targetSlope + baseAngle, .25f);
    }
    else
    {
      rampChunkCounter++;

      targetSlope = -Randomizer.Next((int)minimumRampHeight, (int)maximumRampHeight);
      currentRampHeight = targetSlope;

      currentTargetSlope = Mathf.Lerp(currentTargetSlope, targetSlope, rampSharpness);

      if (rampChunkCounter > rampChunkCount)
      {
        rampChunkCounter = 0;
        doRamp = false;
        currentTargetSlope = baseAngle + maximumRampHeight + 20;
        targetSlope = currentTargetSlope;
      }
    }
      
    

    lastChunk.rotation = Mathf.Lerp(firstChunk.rotation, -currentTargetSlope, .25f);

    //Should a hill be generated?
    currentStateCounter++;



    chunkCounter++;

    //
    // Add collectables.
    //
    if (!isCoingroupActive)
    {
      if (Randomizer.Next() % coinRandomizerModulo == 0)
      {
        isCoingroupActive = true;
        currentCoinGroup = Randomizer.Next(0, coinGroups.Length);
        currentCoinRow = 0;
      }
    }
    else
    {
      if (chunkCounter % 2 == 0)
      {
        for (int i = 0; i < coinGroups[currentCoinGroup].height; i++)
        {
          if (coinGroups[currentCoinGroup].coinPositions[currentCoinRow].coins[i])
          {
            Vector3 pos = new Vector3(0, -i + (coinGroups[currentCoinGroup].height - 2), 0) * 7f;

            Coin c = Coin.Create(firstChunk.headStartWayPoint + pos);

            if(null == c)
            {
              c = ((Transform)(Instantiate(coinPrefab))).GetComponentInChildren<Coin>();
              c.transform.parent.position = firstChunk.headStartWayPoint + pos;
              c.transform.parent.parent = transform;
              c.level = this;
            }

          }
        }

        currentCoinRow++;

        if (currentCoinRow >= coinGroups[currentCoinGroup].rowCount)
        {
          isCoingroupActive = false;
        }
      }
    }
  }
  private static int coinStartFrame;
  public CoinGroup[] coinGroups;
  private int currentCoinGroup;
  private int currentCoinRow;
  private bool isCoingroupActive;

}
