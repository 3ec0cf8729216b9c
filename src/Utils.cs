/*
 * Static helpers shared across the game: palette colors and the element-color lookup, pointer
 * raycasts against the UI, an MD5 hex digest, quadratic and cubic Bezier evaluation, and
 * region-based gating of player data collection. CanCollectPlayerData builds on CheckIsEUCountry
 * and the local opt-out flag, and the load commands call it before starting their server
 * coroutines.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Analytics;

public class Utils {
	/// <summary>
	/// The colors are static and not readonly; GetElementColor returns these fields, so reassigning
	/// one changes every later lookup.
	/// </summary>
	public static Color colorWhite = new Color(1.0f, 1.0f, 1.0f);
	public static Color colorRed = new Color(1.0f, 0.32f, 0.41f);
	public static Color colorBlue = new Color(0.28f, 0.76f, 0.98f);
	public static Color colorGreen = new Color(0.4f, 0.98f, 0.42f);
	public static Color colorPurple = new Color(0.98f, 0.43f, 0.98f);
	public static Color colorYellow = new Color(1.0f, 1.0f, 0.48f);
	public static Color colorOrange = new Color(1.0f, 0.7f, 0.2f);

	// https://ec.europa.eu/eurostat/statistics-explained/index.php/Glossary:Country_codes
	public static readonly List<string> listCountryCodes = new List<string>(new string[] { "BE", "BG", "CZ", "DK", "DE", "EE", "IE", "EL", "ES", "FR", "HR", "IT", "CY", "LV", "LT", "LU", "HU", "MT", "NL", "AT", "PL", "PT", "RO", "SI", "SK", "FI", "SE", "UK", "GR", "GB" });

	/// <summary>
	/// True when the device reports either landscape orientation or the screen is wider than tall.
	/// A device lying flat falls back to the screen size, and a square screen counts as portrait.
	/// </summary>
	public static bool IsLandscape() {
		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft ||
			Input.deviceOrientation == DeviceOrientation.LandscapeRight ||
			Screen.width > Screen.height) {
			return true;
		}

		return false;
	}

	public static bool IsPointerOverUI() {
		// Needs an active EventSystem, since EventSystem.current is dereferenced for the raycast;
		// the pointer position is read from Input.mousePosition.
		PointerEventData eventData = new PointerEventData(EventSystem.current);
		eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		List<RaycastResult> list = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventData, list);

		// Any hit from any raycaster counts, whatever object it is.
		if (list.Count > 0) {
			return true;
		}

		return false;
	}

	public static bool IsPointerOverShroud() {
		PointerEventData eventData = new PointerEventData(EventSystem.current);
		eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventData, results);

		if (results.Count > 0) {
			for (int i = 0; i < results.Count; i++) {
				// Only a hit whose GameObject has the tag Shroud counts, at any place in the hit
				// list and not just the topmost.
				if (results[i].gameObject.tag == "Shroud") {
					return true;
				}
			}
		}

		return false;
	}

	public static bool SupportsNativeReview() {
		bool supportsNativeReview = false;

		return supportsNativeReview;
	}

	/// <summary>
	/// Hashes the UTF-8 bytes with MD5 and writes each of the 16 bytes as two lowercase hex digits,
	/// giving 32 characters; for example, byte 10 gives a, padded to 0a. A null string throws from
	/// GetBytes.
	/// </summary>
	public static string Md5Sum(string strToEncrypt) {
		UTF8Encoding ue = new UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);
		// hash
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);
		string hashString = string.Empty;

		for (int i = 0; i < hashBytes.Length; i++) {
			hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}

		return hashString.PadLeft(32, '0');
	}

	/// <summary>
	/// Quadratic Bezier: (1-t)² start + 2(1-t)t control + t² end. t=0 gives start, t=1 gives end,
	/// and t=0.5 weighs the three points 0.25, 0.5 and 0.25. t is not clamped, so values outside
	/// 0..1 extrapolate.
	/// </summary>
	public static Vector3 CalculateBezierPoint(Vector3 startPos, Vector3 controlPos, Vector3 endPos, float t) {
		float u = 1.0f - t;

		Vector3 p = u * u * startPos;
		p += 2.0f * u * t * controlPos;
		p += t * t * endPos;

		return p;
	}

	/// <summary>
	/// Cubic form with weights (1-t)³, 3(1-t)²t, 3(1-t)t² and t³; at t=0.5 these are 0.125, 0.375,
	/// 0.375 and 0.125.
	/// </summary>
	public static Vector3 CalculateBezierPointCubic(Vector3 startPos, Vector3 controlPos1, Vector3 controlPos2, Vector3 endPos, float t) {
		float u = 1.0f - t;

		Vector3 p = u * u * u * startPos;
		p += 3.0f * u * u * t * controlPos1;
		p += 3.0f * u * t * t * controlPos2;
		p += t * t * t * endPos;

		return p;
	}

	/// <summary>
	/// Any value not listed here, including any other enum member, falls back to white.
	/// </summary>
	public static Color GetElementColor(ElementColor elementColor) {
		if (elementColor == ElementColor.RED) {
			return colorRed;
		} else if (elementColor == ElementColor.BLUE) {
			return colorBlue;
		} else if (elementColor == ElementColor.GREEN) {
			return colorGreen;
		} else if (elementColor == ElementColor.PURPLE) {
			return colorPurple;
		} else if (elementColor == ElementColor.YELLOW) {
			return colorYellow;
		} else if (elementColor == ElementColor.ORANGE) {
			return colorOrange;
		}

		return colorWhite;
	}

	/*
	* https://ec.europa.eu/eurostat/statistics-explained/index.php/Glossary:Country_codes
	* 
	* EU countries:
	* 
	* Belgium, BE: https://en.wikipedia.org/wiki/ISO_3166-2:BE
	* Bulgaria, BG: https://en.wikipedia.org/wiki/ISO_3166-2:BG
	* Czechia, CZ: https://en.wikipedia.org/wiki/ISO_3166-2:CZ
	* Denmark, DK: https://en.wikipedia.org/wiki/ISO_3166-2:DK
	* Germany, DE: https://en.wikipedia.org/wiki/ISO_3166-2:DE
	* Estonia, EE: https://en.wikipedia.org/wiki/ISO_3166-2:EE
	* Ireland, IE: https://en.wikipedia.org/wiki/ISO_3166-2:IE
	* Greece, EL: https://en.wikipedia.org/wiki/ISO_3166-2:GR
	* Spain, ES: https://en.wikipedia.org/wiki/ISO_3166-2:ES
	* France, FR: https://en.wikipedia.org/wiki/ISO_3166-2:FR
	* Croatia, HR: https://en.wikipedia.org/wiki/ISO_3166-2:HR
	* Italy, IT: https://en.wikipedia.org/wiki/ISO_3166-2:IT
	* Cyprus, CY: https://en.wikipedia.org/wiki/ISO_3166-2:CY
	* Latvia, LV: https://en.wikipedia.org/wiki/ISO_3166-2:LV
	* Lithuania, LT: https://en.wikipedia.org/wiki/ISO_3166-2:LT
	* Luxembourg, LU: https://en.wikipedia.org/wiki/ISO_3166-2:LU
	* Hungary, HU: https://en.wikipedia.org/wiki/ISO_3166-2:HU
	* Malta, MT: https://en.wikipedia.org/wiki/ISO_3166-2:MT
	* Netherlands, NL: https://en.wikipedia.org/wiki/ISO_3166-2:NL
	* Austria, AT: https://en.wikipedia.org/wiki/ISO_3166-2:AT
	* Poland, PL: https://en.wikipedia.org/wiki/ISO_3166-2:PL
	* Portugal, PT: https://en.wikipedia.org/wiki/ISO_3166-2:PT
	* Romania, RO: https://en.wikipedia.org/wiki/ISO_3166-2:RO
	* Slovenia, SI: https://en.wikipedia.org/wiki/ISO_3166-2:SI
	* Slovakia, SK: https://en.wikipedia.org/wiki/ISO_3166-2:SK
	* Finland, FI: https://en.wikipedia.org/wiki/ISO_3166-2:FI
	* Sweden, SE: https://en.wikipedia.org/wiki/ISO_3166-2:SE
	* United Kingdom, UK: https://en.wikipedia.org/wiki/ISO_3166-2:UK
	* 
	* United Kingdom Exception, GB: https://en.wikipedia.org/wiki/ISO_3166-2:GB
	* 
	*/
	public static bool CheckIsEUCountry() {
		// Matches the region code by exact, case-sensitive string comparison against
		// listCountryCodes, so a lowercase or null code counts as outside the list.
		string countryCode = PreciseLocale.GetRegion();

		return listCountryCodes.Contains(countryCode);
	}

	/// <summary>
	/// Outside the list, collection is allowed; inside it, only when the local opt-out value is 0,
	/// so 1 or any other value blocks it.
	/// </summary>
	public static bool CanCollectPlayerData() {
		if (!CheckIsEUCountry()) {
			return true;
		}

		if (DataPrivacy.GetPlayerOptedOutDataCollectingLocal() == 0) {
			return true;
		}

		return false;
	}

}
