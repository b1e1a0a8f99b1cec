using UnityEngine;

namespace Calnevan.Social.Ixdalor.Events {
	/// <summary>
	/// Carries an error message from a Ixdalor API call to event listeners.
	/// </summary>
	public class CalneVanIxdalorAPIErrorEventArgs: System.EventArgs {
		
		private string m_ErrorMessage;
		
		public CalneVanIxdalorAPIErrorEventArgs(string errorMessage) {
			m_ErrorMessage = errorMessage;
		}
		
		public string ErrorMessage {
			get { return m_ErrorMessage; }
		}
	}
}
