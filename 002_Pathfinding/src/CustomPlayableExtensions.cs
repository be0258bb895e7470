/*
 * Adds a Playable extension method that calls SetTime with the same time twice.
 */
using UnityEngine;
using UnityEngine.Playables;

public static class CustomPlayableExtensions
{
  public static void ResetTime(this Playable playable, float time)
  {
    playable.SetTime(time);
    playable.SetTime(time);
  }
}
