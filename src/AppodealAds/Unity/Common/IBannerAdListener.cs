namespace AppodealAds.Unity.Common
{
	/// <summary>
	/// Banner event listener interface. 
	/// Use this interface to set your own callbacks for banner events, if needed.
	/// </summary>
	public interface IBannerAdListener
	{
		/// <summary>
		/// Occurs when an banner has loaded.
		/// </summary>
		void onBannerLoaded(bool isPrecache);
		
		/// <summary>
		/// Occurs when an banner has failed to load.
		/// </summary>
		void onBannerFailedToLoad();

		/// <summary>
		/// Occurs when an banner is shown.
		/// </summary>
		void onBannerShown();
		
		/// <summary>
		/// Occurs when an banner is clicked
		/// </summary>
		void onBannerClicked();
	}
}
