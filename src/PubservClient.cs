/*
 * Keeps a TCP link to the publish server on a background thread. The thread sends the email as the
 * first line, then reads lines, ignores pings, and parses the rest into queued PubservMessage
 * objects. ReadNext drains the queue, and both sides lock on the instance. Errors and closed
 * streams lead to a reconnect after a growing delay, until Disconnect sets the flag and closes the
 * socket.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

public class PubservClient
{
	private string mEmail;
	private TcpClient mClient;
	/// <summary>
	/// Volatile so that the background loop sees a request made by Disconnect.
	/// </summary>
	private volatile bool mDisconnect;
	
	private List<PubservMessage> mMessageList = new List<PubservMessage>();
	
	private int mConnectAttempt = 0;
	
	private Thread mThread;
	
	public PubservClient(string email)
	{
		mEmail = email;
	}

	public string Email
	{
		get 
		{
			return mEmail;
		}
	}
	
	public void Connect()
	{
		mThread = new Thread(new ThreadStart(MainLoop)); 
		mThread.IsBackground = true;
		mThread.Start();
	}
	
	public void Disconnect()
	{
		Debug.Log("PubservClient Disconnect()");
		mDisconnect = true;
		mClient.Close();
		mClient = null;
	}
	
	public bool Connected
	{
		get
		{
			try
			{
				return mClient != null && mClient.Connected;
			}
			catch
			{
				return false;
			}
		}
	}
	
	public PubservMessage ReadNext()
	{
		lock(this)
		{
			if (mMessageList.Count == 0) return null;
			
			var ret = mMessageList[0];
			mMessageList.RemoveAt(0);
			
			return ret;
		}
	}
	
	private void HandleLine(string line)
	{
		Debug.Log("PubServRCV:" + line + ".");

		if (line == "***PING***")
		{
			return;
		}
		
		try
		{
			// Order:uuid gameid gameturn message
			var msg = PubservMessage.Parse(line.Substring(line.IndexOf(' ')+1).Trim());
			
			lock(this)
			{
				mMessageList.Add(msg);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("Error parsing " + line + " " + ex);
		}
	}
	
	private void log(string s)
	{
		Debug.Log(s);
	}
	
	private void MainLoop()
	{
		for(;;)
		{
			try
			{
				log("Connecting to pubserv as " + mEmail + ".");
				
				mClient = new TcpClient();
				
				// A 90-second read timeout makes a silent link throw, which leads into the
				// reconnect path.
				mClient.ReceiveTimeout = 90000;
				
				mClient.Connect(OnlineInfoManager.HOST, OnlineInfoManager.PUBSERV_PORT);
				
				var stream = mClient.GetStream();
				
				var writer = new StreamWriter(stream);
				writer.WriteLine(mEmail);
				writer.Flush();
				
	
				var reader = new StreamReader(stream);
				
 	            mConnectAttempt = 0;

				log("Connected to pubserv as " + mEmail + ".");
				
				for(;;)
				{
					var line = reader.ReadLine();
					if (line == null) break;
					
					HandleLine(line);
				}
				
				// End of stream: reconnect as after an error, unless a disconnect was asked for.
				throw new IOException("Connection closed");
			}
			catch(Exception ex)
			{
 	           	log("PubservClient Disconnect " + ex);
				if (mDisconnect) return;
				
	            mConnectAttempt++;
	            // The delay grows with the square of consecutive failures and is capped at a
	            // minute: 1 s, 4 s, 9 s up to 49 s, then 60 s from the eighth try. A successful
	            // connect resets the count.
	            var delayms = Math.Min(mConnectAttempt * mConnectAttempt * 1000 , 60000);
	            Thread.Sleep(delayms);
				continue;
			}
			finally
			{
				try{ mClient.Close(); } catch { }
			}
		}
	}
}

public class PubservMessage
{
	public int GameId { get; set; }
	public int GameTurn { get; set; }
	public string Msg { get; set; }
	
	/// <summary>
	/// Returns the trimmed text before the first separator and cuts it and the separator from s;
	/// with no separator it returns null and leaves s unchanged.
	/// </summary>
	public static string NextToken(ref string s, char separator)
	{
		var i = s.IndexOf(separator);
		if (i < 0) return null;
		
		var ret = s.Substring(0, i).Trim();
		s = s.Substring(i+1);
		return ret;
	}
	
	public static PubservMessage Parse(string s)
	{
		PubservMessage ret = new PubservMessage()
			{
				GameId = -1,
				GameTurn = -1
			};
			
		// Unknown tokens are skipped, and msg takes the rest of the string, so it must come last;
		// ids that are absent stay -1.
		for(;;)
		{
			var tok = NextToken(ref s, ':');
			if (tok == "g")
			{
				ret.GameId = int.Parse(NextToken(ref s, ' '));
			}
			else if (tok == "t")
			{
				ret.GameTurn = int.Parse(NextToken(ref s, ' '));
			}
			else if (tok == "msg")
			{
				ret.Msg = s.Trim();
				break;
			}
			else if (tok == null) break;
		}
		
		return ret;
	}
	
	public override string ToString()
	{
		return string.Format("[PubservMessage: GameId={0}, GameTurn={1}, Msg={2}]", GameId, GameTurn, Msg);
	}
}
