/*
 * Gives a UTC clock corrected by an NTP query. NtpTime returns milliseconds since 1 January 1900,
 * from the server or from the local clock on any failure. CurrentUTCTime stores the
 * server-minus-local offset in deltaMillis, and GetTime adds that offset to the local clock. While
 * the static timeFromNetwork flag is false, Update retries every 60 unscaled seconds.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public class UTCTime : MonoBehaviour
{
	public static double NtpTime()
	{
		double result;
		try
		{
			using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
			{
				byte[] buffer = new byte[48];
				buffer[0] = 27;
				IPAddress[] addressList = Dns.GetHostEntry("pool.ntp.org").AddressList;
				socket.Connect(new IPEndPoint(addressList[0], 123));
				// A reply that takes longer than 1000 ms makes Receive throw, which falls through
				// to the local-clock branch below.
				socket.ReceiveTimeout = 1000;
				socket.Send(buffer);
				socket.Receive(buffer);
				socket.Close();
				// Bytes 40 to 47 are the NTP transmit timestamp: whole seconds since 1900, then a
				// 32-bit binary fraction.
				ulong intPart = (ulong)buffer[40] << 24 | (ulong)buffer[41] << 16 | (ulong)buffer[42] << 8 | buffer[43];
				ulong fractPart = (ulong)buffer[44] << 24 | (ulong)buffer[45] << 16 | (ulong)buffer[46] << 8 | buffer[47];
				timeFromNetwork = true;
				// The fraction becomes milliseconds as fract*1000/2^32; for example 2^31 gives 500
				// ms.
				result = intPart * 1000UL + fractPart * 1000UL / 4294967296UL;
			}
		}
		catch (Exception ex)
		{
			Log.OutDebug(Log.Lvl.UTCTime, "Could not get NTP time\n" + ex);
			timeFromNetwork = false;
			result = UTCTime.LocalTime();
		}
		return result;
	}

	public static double LocalTime()
	{
		return (DateTime.UtcNow - new DateTime(1900, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
	}

	public static DateTime CurrentUTCTime()
	{
		DateTime dateTime = new DateTime(1900, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
		double ntpMillis = UTCTime.NtpTime();
		DateTime result = dateTime.AddMilliseconds(ntpMillis);
		if (timeFromNetwork)
		{
			// The offset is only refreshed on success, so after a failed query GetTime keeps using
			// the previous offset, or zero if none was ever stored.
			deltaMillis = ntpMillis - UTCTime.LocalTime();
			Log.OutDebug(Log.Lvl.UTCTime, string.Concat(new object[]
			{
				"fromNetwork: ",
				result,
				"  localTime: ",
				DateTime.UtcNow
			}));
		}
		else
		{
			Log.OutDebug(Log.Lvl.UTCTime, string.Concat(new object[]
			{
				"currentTime: ",
				UTCTime.GetTime(),
				"  localTime: ",
				DateTime.UtcNow
			}));
		}
		return result;
	}

	public static DateTime GetTime()
	{
		return DateTime.UtcNow.AddMilliseconds(deltaMillis);
	}

	private void Update()
	{
		if (!timeFromNetwork)
		{
			// refreshDelay starts at 0, so the first Update without network time retries at once;
			// the query runs synchronously inside that frame.
			UTCTime.refreshDelay -= Time.unscaledDeltaTime;
			if (UTCTime.refreshDelay < 0f)
			{
				UTCTime.refreshDelay = refreshTime;
				Log.OutDebug(Log.Lvl.UTCTime, "try get time from ntp");
				UTCTime.CurrentUTCTime();
			}
		}
	}

	public static bool timeFromNetwork;

	private static double deltaMillis;

	public const double milis24h = 86400000.0;

	public const double milis4days = 345600000.0;

	private const float refreshTime = 60f;

	private static float refreshDelay;
}
