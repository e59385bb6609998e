/*
 * Holds a queue of up to 2000 values from a FixedRandom seeded through SetSeed and turns them into
 * pattern indices, read in the order they were generated. SetSeed fills the queue at once. After
 * that, Update checks every 30th frame whether the queue has fallen below capacity and, if so,
 * refills it five values per frame; hasFilled switches between these two modes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PatternLevelController : MonoSingleton<PatternLevelController>
{
    private const int streamCapacity = 2000;
    private Queue<float> randomStream = new Queue<float>(streamCapacity);
    private bool hasFilled;

    // fixed stream coupling prng
    private FixedRandom rand = new FixedRandom();

    //frame skip count
    private int frameSkipCount = 30;
    private int streamAddCount = 5;
    private int previousVal = 100;

    // Use this for initialization
    void Start()
    {
        rand.seed = 0ul;
    }

    public void SetSeed(ulong seed)
    {
        rand.seed = seed;

        randomStream.Clear();

        for (int i = 0; i < streamCapacity; i++)
        {
            lock (randomStream)
            {
                randomStream.Enqueue(rand.value);
            }
            hasFilled = true;
        }
    }

    public float GetValue()
    {
        float value = 0;

        // An empty queue yields 0 with a warning rather than blocking.
        if (randomStream.Count > 0)
        {
            lock (randomStream)
            {
                value = randomStream.Dequeue();
            }
        }
        else
        {
            Debug.LogWarning("OH NO EMPTY");
        }

        return value;
    }

    public int GetRandomValue(int patternCount)
    {
        // Example: 0.4567 becomes 456.7, and 456.7 % 3 truncates to 0. If the previous result was
        // also 0, it is bumped to 1, so consecutive results differ whenever patternCount exceeds
        // 1. previousVal starts at 100, so the first call is never bumped.
        float multifly = GetValue() * 1000;
        int val = (int)(multifly % patternCount);

        val = val == previousVal ? (val + 1) % patternCount : val;

        if (val > patternCount - 1)
        {
            val = 0;
        }
        previousVal = val;
        return val;
    }

    private void Update()
    {
        if (hasFilled)
        {
            if (Time.frameCount % frameSkipCount == 0)
            {
                if (randomStream.Count < streamCapacity)
                {
                    hasFilled = false;
                }
            }
            else
            {
                return;
            }
        }
        else
        {
            for (int i = 0; i < streamAddCount; i++)
            {
                lock (randomStream)
                {
                    randomStream.Enqueue(rand.value);
                }
                if (randomStream.Count >= streamCapacity)
                {
                    hasFilled = true;
                    return;
                }
            }
        }
    }

    private IEnumerator TestCoroutine()
    {
        while (true)
        {
            var value = (int)(GetValue() * 1000) % 4;
            yield return null;
        }
    }
}
