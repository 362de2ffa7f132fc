/*
 * Six-lane mask where true marks a wall: matrices merge by OR, and free lanes are listed, counted
 * or drawn at random.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PassabilityMatrix
{
    public bool[] holes = new bool[6]; // true - на линии стена

    public int FreeHolesCount
    {
        get
        {
            return toFreeHolesArrays().Length;
        }
    }

    public void comparePassability(PassabilityMatrix other)
    {
        // Afterwards a lane is walled if either matrix walls it.
        for (int i = 0; i < holes.Length; i++)
        {
            holes[i] = holes[i] || other.holes[i];
        }
    }

    public int getRandomFreePosition()
    {
        int[] free = toFreeHolesArrays();
        // -1 means every lane is walled.
        if (free.Length == 0)
        {
            return -1;
        }
        // Integer Range excludes its maximum, so each free lane is equally likely.
        return free[UnityEngine.Random.Range(0, free.Length)];
    }

    public void setTrue(int hole)
    {
        holes[hole] = true;
    }

    public int[] toFreeHolesArrays()
    {
        List<int> free = new List<int>();
        for (int i = 0; i < holes.Length; i++)
        {
            if (!holes[i])
            {
                free.Add(i);
            }
        }
        return free.ToArray();
    }

    public bool isCentralHolesFree()
    {
        return !holes[1] && !holes[4];
    }
}
