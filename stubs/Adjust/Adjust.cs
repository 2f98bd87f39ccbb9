// Stand-in for the attribution service's Unity SDK (com.adjust.sdk): start logs the config and,
// on the next frame, reports an attribution to its delegate; trackEvent logs the event.
// Nothing leaves this machine.
using System;
using UnityEngine;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment { Sandbox, Production }

    public enum AdjustLogLevel { Verbose, Debug, Info, Warn, Error, Assert, Suppress }

    public class Adjust
    {
        public static void start(AdjustConfig adjustConfig)
        {
            Debug.Log("[Adjust] started: app " + adjustConfig.appToken + ", " + adjustConfig.environment);
            if (adjustConfig.attributionChangedDelegate != null)
            {
                AdjustAttribution attribution = new AdjustAttribution { trackerToken = "organic0", trackerName = "Organic" };
                Engine.NextFrame(() => adjustConfig.attributionChangedDelegate(attribution));
            }
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Debug.Log("[Adjust] event " + adjustEvent.eventToken + (adjustEvent.currency == null ? "" : " revenue " + adjustEvent.revenue + " " + adjustEvent.currency));
        }
    }

    public class AdjustConfig
    {
        internal string appToken;
        internal AdjustEnvironment environment;
        internal Action<AdjustAttribution> attributionChangedDelegate;

        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
            this.appToken = appToken;
            this.environment = environment;
        }

        public void setStartAutomatically(bool startAutomatically) { }

        /// <summary>
        /// The level is ignored in this stub, while Adjust's SDK stores it and logs by it.
        /// </summary>
        public void setLogLevel(AdjustLogLevel logLevel) { }

        /// <summary>
        /// sceneName is ignored here, while Adjust's SDK keeps it as the name of the object that
        /// receives the callback.
        /// </summary>
        public void setAttributionChangedDelegate(Action<AdjustAttribution> attributionChangedDelegate, string sceneName = "Adjust")
        {
            this.attributionChangedDelegate = attributionChangedDelegate;
        }
    }

    public class AdjustEvent
    {
        internal string eventToken;
        internal double revenue;
        internal string currency;

        public AdjustEvent(string eventToken) { this.eventToken = eventToken; }

        public void setRevenue(double amount, string currency)
        {
            revenue = amount;
            this.currency = currency;
        }
    }

    public class AdjustAttribution
    {
        public string trackerToken;
        public string trackerName;
    }
}
