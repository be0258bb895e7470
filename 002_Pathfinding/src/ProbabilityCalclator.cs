/*
 * Random helpers built on UnityEngine.Random: a percent check and a weighted pick of a dictionary
 * key. The integer overloads convert their input to float and delegate to the float versions.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class ProbabilityCalclator
{
    //-------------------------------------------------------------
	/// <summary>
    /// 確率的にbool値を返すメソッド
    /// </summary>
    /// <param name="percent">確立(int)</param>
	public static bool DetectFromPercent( int percent)
    {
        return DetectFromPercent((float)percent);
    }
    //-------------------------------------------------------------
	/// <summary>
    /// 確率的にbool値を返すメソッド
    /// </summary>
    /// <param name="percent">確立(float)</param>
	public static bool DetectFromPercent( float percent)
    {
        int s = 0;
        // Counts the decimal digits of percent so the draw keeps that precision. For 12.5, s = 1,
        // n = 10 and m = 1000, and Random.Range(0, 1000) < 125 is true 12.5% of the time; for 30,
        // n = 1 and the draw is below 30 out of 100.
        if (percent.ToString(CultureInfo.InvariantCulture).IndexOf(".") > 0)
        {
            s = percent.ToString(CultureInfo.InvariantCulture).Split(".".ToCharArray())[1].Length;
        }

        int n = (int)Mathf.Pow(10, s);
        int m = 100 * n;

        return Random.Range(0, m) < (int)(n * percent);
    }


    //-------------------------------------------------------------
    /// <summary>
    /// 確率から、keyを決定する
    /// </summary>
    /// <typeparam name="T">key( キーは何でも可）</typeparam>
    /// <param name="targetDict">確率（整数）</param>
    /// <returns></returns>
    public static T DetermineFromDict<T>(Dictionary<T, int> targetDict)
    {
        Dictionary<T, float> conv = new Dictionary<T, float>();
        foreach(var v in targetDict)
        {
            conv.Add(v.Key, (float)v.Value);
        }

        return DetermineFromDict<T>(conv);
    }


	/// <summary>
    /// 確率から、keyを決定する
    /// </summary>
    /// <typeparam name="T">key( キーは何でも可）</typeparam>
    /// <param name="targetDict">確率（浮動小数点）</param>
    /// <returns></returns>
    public static T DetermineFromDict<T>(Dictionary<T, float> targetDict)
    {
        float r = 0.0f;

        foreach (float p in targetDict.Values)
        {
            float i = (float)p;
            r = r + i;
        }

        float wk = Random.Range(0.0f, r);

        foreach (var kv in targetDict)
        {
            // Keys are tried in enumeration order. With {A:30, B:70} and wk = 45, A leaves 15 and
            // B takes it below zero, so B is picked; a draw of exactly 0 picks the first key.
            wk -= kv.Value;
            if (wk <= 0.0f)
            {
                return kv.Key;
            }
        }

        Debug.LogError("抽選ができませんでした");
        // Fallback when the loop picks no key: it logs an error and returns the first key.
        return new List<T>(targetDict.Keys)[0];

    }
}
