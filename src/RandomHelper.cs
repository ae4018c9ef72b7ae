using System;

/// <summary>
/// Shared random helpers.
/// </summary>
public class RandomHelper
{
    public static readonly RandomHelper Init = new RandomHelper();

    private readonly Random random = new Random();

    /// <summary>
    /// A random permutation of 0..n-1 (Fisher-Yates).
    /// </summary>
    public int[] GetArray(int n)
    {
        int[] result = new int[n];
        for (int i = 0; i < n; i++)
        {
            result[i] = i;
        }
        for (int i = n - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            int t = result[i];
            result[i] = result[j];
            result[j] = t;
        }
        return result;
    }

    /// <summary>
    /// True or false with even odds.
    /// </summary>
    public bool GetBool()
    {
        return random.Next(2) == 0;
    }
}
