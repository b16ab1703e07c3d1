/*
 * Serialized grids of coin flags, one CoinLine per row, that Level reads to place coin groups;
 * Update keeps height equal to the first row's length.
 */
using System;
using UnityEngine;

[AddComponentMenu("Dravetro/Coin Group")]
public class CoinGroup : MonoBehaviour
{
  public int rowCount;
  public int height;

  [SerializeField]
  public CoinLine[] coinPositions;

  private void Start()
  {
  }

  private void Update()
  {
    if (coinPositions.Length > 0 && coinPositions[0] != null)
    {
      height = coinPositions[0].coins.Length;
    }
  }
}

[System.Serializable]
public class CoinLine
{
  public CoinLine()
  {

  }

  public CoinLine(int size)
  {
    coins = new bool[size];
  }
  
  [SerializeField]
  public bool[] coins;
}
