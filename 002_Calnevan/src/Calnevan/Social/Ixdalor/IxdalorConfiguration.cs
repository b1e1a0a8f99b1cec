/*
 * Holds compile-time settings for the Ixdalor client: a sandbox flag, the application ID, general
 * consumer credentials, and separate sandbox and production Android credentials. The Android
 * credentials are private and are reached only through the two static properties below.
 */
using UnityEngine;

namespace Calnevan.Social.Ixdalor {
	public class IxdalorConfiguration
	{
		
		// Ixdalor Framework Configuration
		
		public const bool IS_SANDBOX = false;
		
		// Application Setting
		public const string APPLICATION_ID = "YOUR_APPLICATION_ID";
		
		public const string CONSUMER_KEY = "YOUR_CONSUMER_KEY";
		public const string CONSUMER_SECRET = "YOUR_CONSUMER_SECRET";
		private const string SANDBOX_ANDROID_CONSUMER_KEY = "YOUR_SANDBOX_ANDROID_CONSUMER_KEY";
		private const string SANDBOX_ANDROID_CONSUMER_SECRET = "YOUR_SANDBOX_ANDROID_CONSUMER_SECRET";
		
		private const string PRODUCTION_ANDROID_CONSUMER_KEY = "YOUR_ANDROID_CONSUMER_KEY";
		private const string PRODUCTION_ANDROID_CONSUMER_SECRET = "YOUR_ANDROID_CONSUMER_SECRET";
		
		/// <summary>
		/// Both Android accessors return the production pair directly; IS_SANDBOX does not change
		/// what they return.
		/// </summary>
		public static string AndroidConsumerKey {
			get { return PRODUCTION_ANDROID_CONSUMER_KEY; }
		}
		public static string AndroidConsumerSecret {
			get { return PRODUCTION_ANDROID_CONSUMER_SECRET; }
		}
	}
}
