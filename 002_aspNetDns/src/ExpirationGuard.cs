/*
 * Decides whether a time-limited build may still run. It joins encoded literals with the two
 * static date parts and parses the text with a fixed format under the invariant culture. It then
 * caches the date and compares it with local time. Call IsWithinTrialPeriod, ParseExpiryDate or
 * EnsureNotExpired before ExpiryDate, because only those three assign the cached value.
 */
using System;
using System.Globalization;

internal class ExpirationGuard {
	private static DateTime expiryDate;

	internal static DateTime ExpiryDate() {
		return (expiryDate);
	}

	internal ExpirationGuard() {
	}

	internal static bool IsWithinTrialPeriod() {
		bool withinPeriod = true;
		// When TrialEnabled is false nothing is parsed, the method returns true and the cached
		// date keeps its default value.
		if (TrialEnabled) {
			try {
				string dateText = StringDecoder.Decode("ᒙᒚᒘ") + ExpiryDateFirstPart + StringDecoder.Decode("ᒘ") + ExpiryDateSecondPart;
				expiryDate = DateTime.ParseExact(dateText, StringDecoder.Decode("ᓍᓍᒘᒶᒶᒘᓢᓢᓢᓢ"), CultureInfo.InvariantCulture);
				DateTime now = DateTime.Now;
				if (now > expiryDate) {
					withinPeriod = false;
				}
			} catch (Exception ex) {
				throw(new Exception(StringDecoder.Decode("ᒽᓑᓎᒉᓏᓘᓕᓕᓘᓠᓒᓗᓐᒉᓎᓡᓌᓎᓙᓝᓒᓘᓗᒉᓘᓌᓌᓞᓛᓎᓍᒉᓍᓎᓝᓎᓛᓖᓒᓗᓒᓗᓐᒉᓝᓑᓎᒉᓎᓡᓙᓒᓛᓊᓝᓒᓘᓗᒉᓍᓊᓝᓎᒗᒉᒽᓑᓎᒉᓏᓘᓕᓕᓘᓠᓒᓗᓐᒉᓒᓗᓗᓎᓛᒉᓎᓡᓌᓎᓙᓝᓒᓘᓗᒉᓊᓕᓜᓘᒉᓛᓎᓙᓘᓛᓝᓎᓍᒉᓄᒉ") + ex.Message + StringDecoder.Decode("ᒉᓆᒗ")));
			}
		}
		return (withinPeriod);
	}

	internal static DateTime ParseExpiryDate() {
		string dateText = StringDecoder.Decode("ᒙᒚᒘ") + ExpiryDateFirstPart + StringDecoder.Decode("ᒘ") + ExpiryDateSecondPart;
		// Unlike IsWithinTrialPeriod, this ignores TrialEnabled and lets a parse failure escape
		// unwrapped.
		expiryDate = DateTime.ParseExact(dateText, StringDecoder.Decode("ᓍᓍᒘᒶᒶᒘᓢᓢᓢᓢ"), CultureInfo.InvariantCulture);
		return (expiryDate);
	}

	internal static void EnsureNotExpired() {
		if (!(IsWithinTrialPeriod())) {
			Exception e = new Exception(StringDecoder.Decode("ᒽᓑᓒᓜᒉᒜᒙᒉᓍᓊᓢᒉᓎᓟᓊᓕᓞᓊᓝᓒᓘᓗᒉᓟᓎᓛᓜᓒᓘᓗᒉᓘᓏᒉᓊᓜᓙᒷᓎᓝᒶᓒᓖᓎᒉᒑᒉᓑᓝᓝᓙᒣᒘᒘᓠᓠᓠᒗᓊᓜᓙᒷᓎᓝᒶᓒᓖᓎᒗᓌᓘᓖᒉᒒᒉᓑᓊᓜᒉᓎᓡᓙᓒᓛᓎᓍᒉᓘᓗᒉ") + ExpiryDate().ToShortDateString());
			throw(e);
		}
	}

	internal static readonly bool TrialEnabled = false;
	internal static readonly string ExpiryDateFirstPart = StringDecoder.Decode("ᒚᒙ");
	internal static readonly string ExpiryDateSecondPart = StringDecoder.Decode("ᒛᒙᒙᒞ");
}
