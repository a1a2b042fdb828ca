// Stand-in for the Spil Games ad SDK (headless): no ad is ever available; level events are recorded in the log.
using SpilGames.Unity.Utils;

namespace SpilGames.Unity.Utils
{
	public enum enumAdType
	{
		RewardVideo
	}

	public class RewardData
	{
		public int reward;
	}

	public class SpilAdFinishedResponse
	{
		public RewardData reward;
	}

	public class PushNotificationRewardResponse
	{
		public string type;
	}
}

namespace SpilGames.Unity
{
	public class Spil
	{
		public delegate void AdAvailabilityEvent(enumAdType adType);
		public delegate void AdStartedEvent();
		public delegate void AdFinishedEvent(SpilAdFinishedResponse response);
		public delegate void RewardEvent(PushNotificationRewardResponse rewardResponse);

		public static Spil Instance { get; } = new Spil();

		public event AdAvailabilityEvent OnAdAvailable;
		public event AdAvailabilityEvent OnAdNotAvailable;
		public event AdStartedEvent OnAdStarted;
		public event AdFinishedEvent OnAdFinished;
		public event RewardEvent OnReward;

		public void SendlevelStartEvent(string levelName)
		{
			SendLevelEvent("levelStart", levelName);
		}

		public void SendlevelCompleteEvent(string levelName)
		{
			SendLevelEvent("levelComplete", levelName);
		}

		// The ad network has no reward video to offer: the answer comes at once.
		public void SendRequestRewardVideoEvent()
		{
			UnityEngine.Debug.Log("Spil: requestRewardVideo: not available");
			if (OnAdNotAvailable != null)
				OnAdNotAvailable(enumAdType.RewardVideo);
		}

		// Without an available video there is nothing to play, so no ad starts or finishes.
		public void PlayVideo()
		{
			UnityEngine.Debug.Log("Spil: playVideo: no video available");
		}

		public void RequestMoreApps()
		{
			UnityEngine.Debug.Log("Spil: requestMoreApps");
		}

		public void PlayMoreApps()
		{
			UnityEngine.Debug.Log("Spil: playMoreApps");
		}

		void SendLevelEvent(string name, string levelName)
		{
			UnityEngine.Debug.Log(string.Format("Spil: {0} {{level={1}}}", name, levelName));
		}
	}
}
