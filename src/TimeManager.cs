/*
 * Returns whole days since LastQuitTime, rounded down, so 2.5 days away gives 2. It returns 0 if
 * no quit time is stored or the stored time is not earlier than now.
 */
using System;
using UnityEngine;
using ElbeLor.Pelnoro.Core;

public static class TimeManager
{
    public static int GetLeaveDay()
    {
        if(UserData.Instance.GetService().LastQuitTime>0)
        {
            if (UserData.Instance.GetService().LastQuitTime < DateTime.Now.Ticks)
            {
                TimeSpan lastTs = new TimeSpan(UserData.Instance.GetService().LastQuitTime);
                TimeSpan currentTs = new TimeSpan(DateTime.Now.Ticks);
                TimeSpan diffTs = currentTs.Subtract(lastTs).Duration();
                return diffTs.Days;
            }
        }

       
        return 0;
    }
}
