/*
 * Starts the analytics SDK at launch, before the save is read; the ad networks, the social login
 * and the store start with their managers.
 */
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core
{
    public static class SdkManager
    {
        public static void initSDK()
        {
            Umeng.GA.StartWithAppKeyAndChannelId(GeneralConfig.UmengAppKey, GeneralConfig.Channel);
        }
    }
}
