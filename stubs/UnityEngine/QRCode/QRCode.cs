// Stand-in for the QR code scanner and encoder plug-in: the camera reads what is typed at the start's console; encoding hands on to ZXing.Net.
using System;
using UnityEngine;
using ZXing;
using ZXing.Common;

/// <summary>The camera's QR scanner: it takes the next text the camera sees (typed at the console).</summary>
public class QRCodeDecodeController : MonoBehaviour
{
	public delegate void QRScanFinished(string str);

	public event QRScanFinished onQRScanFinished;
	public event QRScanFinished onStopwork;
	Action<byte[]> onFace;
	static QRCodeDecodeController current;

	void OnEnable()
	{
		current = this;
	}

	void OnDisable()
	{
		if (current == this)
			current = null;
	}

	/// <summary>Captures a frame for the face reader instead of reading a code.</summary>
	public void SetFace(Action<byte[]> onCapture)
	{
		onFace = onCapture;
	}

	public void StopWork()
	{
		if (onStopwork != null)
			onStopwork(string.Empty);
	}

	/// <summary>
	/// What the camera sees: a QR code's text, or, when a face is wanted, the frame it captures
	/// (a blank picture that carries what was in front of the camera).
	/// </summary>
	public static bool See(string text)
	{
		QRCodeDecodeController c = current;
		if (c == null)
			return false;
		if (c.onFace != null)
		{
			byte[] frame = new byte[4096];
			byte[] seen = System.Text.Encoding.UTF8.GetBytes(text);
			Array.Copy(seen, frame, Math.Min(seen.Length, frame.Length));
			c.onFace(frame);
		}
		else if (c.onQRScanFinished != null)
			c.onQRScanFinished(text);
		return true;
	}
}

namespace QRCode
{
	public class QRCodeEncodeController
	{
		/// <summary>The QR code of the text, one byte a module (0 light, 255 dark).</summary>
		public Texture2D ShowCode(string text)
		{
			BitMatrix m = new MultiFormatWriter().encode(text, BarcodeFormat.QR_CODE, 0, 0);
			Texture2D tex = new Texture2D(m.Width, m.Height, TextureFormat.Alpha8, false);
			tex.data = new byte[m.Width * m.Height];
			for (int y = 0; y < m.Height; y++)
				for (int x = 0; x < m.Width; x++)
					tex.data[y * m.Width + x] = m[x, y] ? (byte)255 : (byte)0;
			return tex;
		}
	}
}
