/*
 * Contract for app-wide ads setup: initializing with an app id, and setting app audio and iOS
 * pause-on-background behavior.
 */
using System;
namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {
        void Initialize(String appId);

        void SetApplicationVolume(float volume);

        void SetApplicationMuted(bool muted);

        void SetiOSAppPauseOnBackground(bool pause);
    }
}
