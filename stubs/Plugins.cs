// Stand-ins for the plug-ins the scripts call: NGUI's UIToggle, the AdMob ad service, IAS cross-promotion and Google Analytics.
// No ad network or analytics server is reached: each call prints what it was asked to do, and an interstitial never loads.
using UnityEngine;

public class UIToggle : MonoBehaviour {
    /// <summary>
    /// A plain field: setting it calls no onChange handlers, unlike NGUI's UIToggle.value.
    /// </summary>
    public bool value;
}

public class AdmobAd {
    public enum BannerAdType {
        SmartBanner
    }

    public enum AdLayout {
        BottomCenter
    }
}

public class AdMob_Manager {
    public static AdMob_Manager Instance = new AdMob_Manager();

    public bool IntIsLoading { get; }
    public bool IntIsReady { get; }

    public void LoadBanner(AdmobAd.BannerAdType Type, AdmobAd.AdLayout Layout, bool ShowWhenLoaded) => Debug.Log("AdMob: LoadBanner " + Type + " " + Layout + " " + ShowWhenLoaded);
    public void ShowBanner() => Debug.Log("AdMob: ShowBanner");
    public void HideBanner(bool Temporarily = false) => Debug.Log("AdMob: HideBanner " + Temporarily);
    public void LoadInterstitial(bool ShowWhenLoaded) => Debug.Log("AdMob: LoadInterstitial " + ShowWhenLoaded + " (no ad network: nothing loads)");
    public void CancelInterstitial() => Debug.Log("AdMob: CancelInterstitial");
}

public class IAS_Manager {
    public static IAS_Manager Instance = new IAS_Manager();

    public void ResetBackscreenBanners() => Debug.Log("IAS: ResetBackscreenBanners");
}

public class GoogleAnalytics {
    public static GoogleAnalytics Instance = new GoogleAnalytics();

    public void LogScreen(string Name) => Debug.Log("Analytics: screen " + Name);
    public void LogEvent(string Category, string Action) => Debug.Log("Analytics: event " + Category + ", " + Action);
}
