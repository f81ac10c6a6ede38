/*
 * Runs a repeating sale cycle stored as two tick timestamps in user data. A nonzero
 * SaleStartTimeStamp means a sale is running, and a nonzero SaleCDStartTimeStamp means a cooldown
 * is running. UpdateSuperSale moves from sale to cooldown to a new sale as the configured seconds
 * pass, and IsShowSuperSale reports whether a sale is running.
 */
using System;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;

public class SuperSaleManager
{

    public static int GetSaleType()
    {
        if (UserData.Instance.GetService().FreshManSalePurchased)
        {
            // Unity's integer Random.Range excludes the upper bound, so this returns 1 or 2; a
            // player without FreshManSalePurchased always gets type 0.
            return UnityEngine.Random.Range(1, 3);
        }
        else
        {
            return 0;
        }
    }

    public static bool IsShowSuperSale()
    {
        long saleTm = UserData.Instance.GetService().SaleStartTimeStamp;
        // The test flag restarts the sale on every call, so the countdown never advances while it
        // is set.
        if (TestConfig.Instance.TestSuperSale)
        {
            UserData.Instance.GetService().SaleStartTimeStamp = DateTime.Now.Ticks;
            UserData.Instance.GetService().SuperSaleType = GetSaleType();
            UserData.Instance.GetService().SaleCDStartTimeStamp = 0;
            return true;
        }
        else if (saleTm > 0)
        {
            return true;
        }
        return false;

    }

    public static void UpdateSuperSale()
    {
        // The cooldown check comes first, so a running cooldown blocks the fresh-start branch even
        // though SaleStartTimeStamp is 0.
        if (UserData.Instance.GetService().SaleCDStartTimeStamp != 0)
        {
            // Dividing by Constants.TicksToSeconds turns the difference into whole seconds. For
            // example, 36,000,000,000 ticks gives 3600.
            int time = (int)((DateTime.Now.Ticks - UserData.Instance.GetService().SaleCDStartTimeStamp) / Constants.TicksToSeconds);

            if (time < SuperSaleConfig.SuperSaleCDTime)
            {
                UnityEngine.Debug.Log("cd time not passed " + time);
            }
            else
            {
                UnityEngine.Debug.Log("cd time passed");
                UserData.Instance.GetService().SaleStartTimeStamp = DateTime.Now.Ticks;
                UserData.Instance.GetService().SuperSaleType = GetSaleType();
                UserData.Instance.GetService().SaleCDStartTimeStamp = 0;
                UnityEngine.Debug.Log("start super sale, type" + UserData.Instance.GetService().SuperSaleType);
            }
        }
        else if (UserData.Instance.GetService().SaleStartTimeStamp == 0)
        {
            UserData.Instance.GetService().SaleStartTimeStamp = DateTime.Now.Ticks;
            UserData.Instance.GetService().SuperSaleType = GetSaleType();
            UnityEngine.Debug.Log("start super sale, type" + UserData.Instance.GetService().SuperSaleType);
        }
        else
        {
            int time = (int)((DateTime.Now.Ticks - UserData.Instance.GetService().SaleStartTimeStamp) / Constants.TicksToSeconds);
            // When the sale has run SuperSaleTime seconds, it is cleared and the cooldown starts
            // now; ShopDlg.Instance is then asked to recheck its sale.
            if (time >= SuperSaleConfig.SuperSaleTime)
            {
                UnityEngine.Debug.Log("super sale finished");
                UserData.Instance.GetService().SaleStartTimeStamp = 0;
                UserData.Instance.GetService().SaleCDStartTimeStamp = DateTime.Now.Ticks;
                UnityEngine.Debug.Log("set sale cd start time " + UserData.Instance.GetService().SaleCDStartTimeStamp);
                ShopDlg.Instance.CheckSuperSale();
            }
        }
    }
}
