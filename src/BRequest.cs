/*
 * Sends a player's score, and separately asks for an app link, as HTTP GET requests built from the
 * public base link plus a fixed endpoint name. Each public method starts a coroutine that waits on
 * a Unity WWW download. That coroutine then raises RequestError with the error text or
 * RequestSuccess with the response body. Both requests share the same two events, so a listener
 * cannot tell which request a reply belongs to.
 */
using UnityEngine;
using System.Collections;
public class BRequest : MonoBehaviour
{

		public string link = "http://127.0.0.1:8080/brareto/d2sinapp/public/";
		private string get_send_score = "get_send_score_new";
		private string get_check_position = "get_check_position";
		private string get_link_app = "get_link_app";

		/// <summary>
		/// Handlers receive either the response body or the error message, depending on which event
		/// fires.
		/// </summary>
		public delegate void BRequestDelegate (string text);
		public event BRequestDelegate RequestSuccess;
		public event BRequestDelegate RequestError;

		public void SendRequest (string imei, string player, int score, string gameName, string gameMode)
		{
				StartCoroutine (SendGETRequest (imei, player, score, gameName, gameMode));
		}
		

		IEnumerator SendGETRequest (string imei, string player, int score, string gameName, string gameMode)
		{
				string url = link + get_send_score + "?imei=" + WWW.EscapeURL (imei ?? string.Empty) + "&name_game=" + WWW.EscapeURL (gameName ?? string.Empty) + "&id_game=" + WWW.EscapeURL (gameMode ?? string.Empty) + "&score=" + score + "&name=" + WWW.EscapeURL (player ?? string.Empty);
				var www = new WWW (url);
				yield return www;
				// A non-null error means the request failed; events with no subscribers are
				// skipped.
				if (www.error != null) {
					if (RequestError != null) {
						RequestError (www.error);
					}
				} else {
					if (RequestSuccess != null) {
		           RequestSuccess (www.text);
					}
				}
		}

		public void SendRequestLink ()
		{
			StartCoroutine (SendGETRequestLink ());
		}
		
		
		IEnumerator SendGETRequestLink ()
		{
			string url = link + get_link_app;
			var www = new WWW (url);
			yield return www;
			if (www.error != null) {
				if (RequestError != null) {
					RequestError (www.error);
				}
			} else {
				if (RequestSuccess != null) {
					RequestSuccess (www.text);
				}
			}
		}
}
