/*
 * One callback for each App Tracking Transparency authorization status a listener can be told
 * about.
 */
namespace GameAnalyticsSDK
{	
	public interface IGameAnalyticsATTListener
	{
	    void GameAnalyticsATTListenerNotDetermined();
	    void GameAnalyticsATTListenerRestricted();
	    void GameAnalyticsATTListenerDenied();
	    void GameAnalyticsATTListenerAuthorized();
	}
}
