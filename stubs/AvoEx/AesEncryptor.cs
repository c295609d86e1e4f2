// Stands in for the AvoEx AES encryptor plug-in: real AES-GCM with a key held here.
using System;
using System.Security.Cryptography;
using System.Text;

namespace AvoEx {
	public static class AesEncryptor {
		const string KeyHex = "ca87041d2ee69ac58071390db7f41f2299125246ec434bfc09e702b901307cb2";
		const int NonceSize = 12;
		const int TagSize = 16;

		static readonly byte[] key = Convert.FromHexString(KeyHex);

		// Base64 of nonce + tag + ciphertext.
		public static string Encrypt(string text) {
			byte[] plain = Encoding.UTF8.GetBytes(text);
			byte[] data = new byte[NonceSize + TagSize + plain.Length];
			Span<byte> nonce = data.AsSpan(0, NonceSize);
			RandomNumberGenerator.Fill(nonce);
			using (AesGcm aes = new AesGcm(key, TagSize)) {
				aes.Encrypt(nonce, plain, data.AsSpan(NonceSize + TagSize), data.AsSpan(NonceSize, TagSize));
			}
			return Convert.ToBase64String(data);
		}

		// Throws on any text this class did not make (bad Base64, too short, or tag mismatch).
		public static string DecryptString(string text) {
			byte[] data = Convert.FromBase64String(text);
			if (data.Length < NonceSize + TagSize) {
				throw new CryptographicException("Encrypted text is too short.");
			}
			byte[] plain = new byte[data.Length - NonceSize - TagSize];
			using (AesGcm aes = new AesGcm(key, TagSize)) {
				aes.Decrypt(data.AsSpan(0, NonceSize), data.AsSpan(NonceSize + TagSize), data.AsSpan(NonceSize, TagSize), plain);
			}
			return Encoding.UTF8.GetString(plain);
		}
	}
}
