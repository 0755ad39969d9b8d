// Stand-in for the AdMob SDK classes that src/GoogleMobileAds lacks: MobileAds, BannerView,
// InterstitialAd, RewardBasedVideoAd and their requests and event arguments. No ad network is
// reached: a load with an empty ad unit id fails, any other loads at once; how a shown ad ends is
// the viewer's choice (Advertisement.NextResult). Every ad action is logged.
using System;
using System.Collections.Generic;
using GoogleMobileAds.Common;
using UnityEngine;
using UnityEngine.Advertisements;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        static readonly IMobileAdsClient client = new MobileAdsClient();

        public static void Initialize(string appId)
        {
            client.Initialize(appId);
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs { }

    /// <summary>What the ad formats share: loading an ad unit, and the events of a load.</summary>
    public abstract class Ad
    {
        protected string adUnitId;
        protected bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        protected abstract string Kind { get; }

        public bool IsLoaded()
        {
            return loaded;
        }

        protected void Load()
        {
            if (string.IsNullOrEmpty(adUnitId))
            {
                Debug.Log("AdMob: " + Kind + " failed to load: no ad unit id");
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No ad unit id" });
                return;
            }
            loaded = true;
            Debug.Log("AdMob: " + Kind + " loaded (" + adUnitId + ")");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>A shown ad is used up: it opens, ends as the viewer chooses, closes and is no longer loaded.</summary>
        protected ShowResult Open()
        {
            loaded = false;
            var result = Advertisement.TakeResult();
            Debug.Log("AdMob: " + Kind + " shown (" + adUnitId + "), " + result);
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            return result;
        }

        protected void Close()
        {
            Debug.Log("AdMob: " + Kind + " closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        protected void NotLoaded()
        {
            Debug.Log("AdMob: " + Kind + " not shown: none loaded");
        }
    }

    public class BannerView : Ad
    {
        /// <summary>The banners on screen.</summary>
        public static readonly List<BannerView> Shown = new List<BannerView>();

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            Size = adSize;
            Position = position;
        }

        public AdSize Size { get; }
        public AdPosition Position { get; }
        protected override string Kind { get { return "banner"; } }

        public void LoadAd(AdRequest request)
        {
            Load();
            Show();
        }

        public void Show()
        {
            if (!loaded || Shown.Contains(this)) return;
            Shown.Add(this);
            Debug.Log("AdMob: banner shown at " + Position);
        }

        public void Destroy()
        {
            loaded = false;
            Shown.Remove(this);
            Debug.Log("AdMob: banner destroyed");
        }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        protected override string Kind { get { return "interstitial"; } }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Show()
        {
            if (!loaded)
            {
                NotLoaded();
                return;
            }
            Open();
            Close();
        }
    }

    public class RewardBasedVideoAd : Ad
    {
        static RewardBasedVideoAd instance;

        public static RewardBasedVideoAd Instance
        {
            get { return instance ?? (instance = new RewardBasedVideoAd()); }
        }

        internal static void Reset()
        {
            instance = null;
        }

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        protected override string Kind { get { return "rewarded video"; } }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            Load();
        }

        /// <summary>The reward comes only when the viewer watches to the end.</summary>
        public void Show()
        {
            if (!loaded)
            {
                NotLoaded();
                return;
            }
            var result = Open();
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            if (result == ShowResult.Finished) OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
            Close();
        }
    }
}

namespace GoogleMobileAds.Common
{
    /// <summary>The SDK's platform client: here it only logs, as no phone is there.</summary>
    public class MobileAdsClient : IMobileAdsClient
    {
        public void Initialize(string appId)
        {
            Debug.Log("AdMob: initialized with app id " + appId);
        }

        public void SetApplicationVolume(float volume)
        {
            Debug.Log("AdMob: volume " + volume);
        }

        public void SetApplicationMuted(bool muted)
        {
            Debug.Log("AdMob: muted " + muted);
        }

        public void SetiOSAppPauseOnBackground(bool pause)
        {
            Debug.Log("AdMob: pause on background " + pause);
        }
    }
}
