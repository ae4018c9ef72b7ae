/*
 * A lazily created singleton, reached through Init, that bundles general helpers: inclusive-range
 * sums, maximum and minimum searches that also report an index, null and emptiness checks on
 * lists, a rectangle containment test, array-to-list copying and a sorted list of an enum's
 * values. The emptiness checks build on IsNotNull. The Sum overloads all forward to the
 * three-argument form, which holds the range check.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class ExtensionHelper {
    private ExtensionHelper() {}

    private static ExtensionHelper init;
    public static ExtensionHelper Init
    {
        get
        {
            if (init == null)
            {
                init = new ExtensionHelper();
            }

            return init;
        }
    }

    /// <summary>
    /// 求和【从第0个参数至最后一个】
    /// </summary>
    public int Sum(int[] a)
    {
        // An empty array gives endIndex -1, so this throws IndexOutOfRangeException rather than
        // returning 0.
        return Sum(a, 0, a.Length - 1);
    }

    /// <summary>
    /// 求和【从第0个参数至第endIndex个】
    /// </summary>
    public int Sum(int[] a, int endIndex)
    {
        return Sum(a, 0, endIndex);
    }

    /// <summary>
    /// 求和【从第startIndex个参数至第endIndex个】
    /// </summary>
    public int Sum(int[] a, int startIndex, int endIndex)
    {
        // Both bounds are inclusive; for example, Sum({1, 2, 3}, 1, 2) adds 2 and 3 to give 5. A
        // start after the end passes this check and returns 0.
        if (startIndex < 0 || startIndex >= a.Length || endIndex < 0 || endIndex >= a.Length)
        {
            throw new IndexOutOfRangeException();
        }
        int sum = 0;
        for (int i = startIndex; i <= endIndex; i++)
        {
            sum += a[i];
        }
        return sum;
    }

    /// <summary>
    /// 求一整形数组中的最大值及索引index参数
    /// </summary>
    public int Max(int[] array, out int index)
    {
        // Strict comparison keeps the first maximum, so {3, 7, 7} gives 7 with index 1. An empty
        // array throws at array[0].
        int max = array[0];
        index = 0;
        for (int i = 0; i < array.Length; i++)
        {
            if (max < array[i])
            {
                max = array[i];
                index = i;
            }
        }
        return max;
    }

    /// <summary>
    /// 求一个整形数组中的最小值，并输出此最小数对应的索引。索引为数组索引值范围。
    /// </summary>
    public int Min(int[] array, int startIndex, int endIndex, out int index)
    {
        if (startIndex > endIndex || endIndex >= array.Length)
        {
            throw new IndexOutOfRangeException("startIndex或endIndex参数有误！");
        }

        int min = array[startIndex];
        index = startIndex;
        for (int i = startIndex; i <= endIndex; i++)
        {
            if (min > array[i])
            {
                min = array[i];
                index = i;
            }
        }
        return min;
    }

    /// <summary>
    /// 如果IList不为null且长度大于0，则返回true。
    /// </summary>
    public bool IsNotEmpty(IList iList)
    {
        if (IsNotNull(iList) && iList.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 如果obj为null则返回false，否则返回true。
    /// </summary>
    public bool IsNotNull(object obj)
    {
        if (obj != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 如果参数不为null、长度大于0，且每个元素都为null则返回true。
    /// </summary>
    public bool IsAllElementsNull(IList iList)
    {
        // A null or empty list returns false, not true.
        if (IsNotEmpty(iList))
        {
            bool hasNonNull = false;
            foreach (var e in iList)
            {
                if (IsNotNull(e))
                {
                    hasNonNull = true;
                    break;
                }
            }
            if (!hasNonNull)
            {
                return true;
            }
        }
        return false;
    }

    public bool Contains(Vector2 v, float x, float y, float width, float height)
    {
        // Edges count as inside, and y is tested from y up to y + height.
        return v.x >= x && v.x <= x + width && v.y >= y && v.y <= y + height;
    }

    /// <summary>
    /// 将一个数组转变为List数组
    /// </summary>
    public List<T> ToList<T>(T[] array)
    {
        List<T> list = new List<T>();
        foreach (var item in array)
        {
            list.Add(item);
        }
        return list;
    }

    public List<T> GetValues<T>()
    {
        Type t = typeof(T);
        List<T> targetTypeList = new List<T>();
        if (t.IsEnum)
        {
            // The public static fields of an enum type are exactly its named members; for any
            // other T the list stays empty.
            FieldInfo[] finfos = t.GetFields(BindingFlags.Static | BindingFlags.Public);
            foreach (var finfo in finfos)
            {
                // finfo.GetValue（null），首个参数为空。
                targetTypeList.Add((T)finfo.GetValue(null));
            }
        }
        // Sort uses the default comparer, which orders enum values by their underlying number.
        targetTypeList.Sort();
        return targetTypeList;
    }
}
