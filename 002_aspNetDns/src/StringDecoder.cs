using System;

/// <summary>
/// Decodes the strings stored in encoded form.
/// </summary>
internal static class StringDecoder {
	/// <summary>
	/// Each character is shifted down by a fixed offset; the result is interned, so repeated
	/// decodes share one instance.
	/// </summary>
	internal static string Decode(string value) {
		char[] decoded = value.ToCharArray();
		char[] source = decoded;
		for (int index = decoded.Length; --index >= 0; )
			decoded[index] = (char)(source[index] - 5225);
		return String.Intern(new String(decoded));
	}
}
