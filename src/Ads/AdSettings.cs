/*
 * Holds ad timing values in seconds, compared against Time.time, loaded lazily from the AdSettings
 * resource on first access and then cached.
 */
using UnityEngine;

namespace Brinonor.OilHunt2.Ads {
    public class AdSettings : ScriptableObject {
        private static AdSettings _instance;
        public float startTimeout = 60;
        public float interstitialTimeout = 80;

        public static AdSettings Instance {
            get {
                if(_instance == null) {
                    _instance = Resources.Load<AdSettings>("AdSettings");
                }
                return _instance;
            }
        }
    }
}
