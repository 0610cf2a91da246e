/*
 * Sends Packet requests over HTTP through one scene instance, which the static methods reach
 * through m_server, so Awake must run before any send. Send queues a packet, and a polling
 * coroutine starts queued requests one at a time. SendForce starts its request at once, outside
 * the queue. Each request posts the packet's form to absolute_uri plus GetAddUrl, then runs
 * Decript and ProcessResponceData on the reply.
 */
using Holoville.HOTween;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Obfuscation(Exclude = true)]
public class ServerHandler : MonoBehaviour
{
	static ServerHandler m_server;

	public bool debug = false;
	
	bool m_WaitResponse;
	Packet m_WaitPacket;

	Queue<Packet> m_Packets = new Queue<Packet>();
	
	static public string ss = string.Empty;

	void Awake()
	{
		StartCoroutine("SendPacketQueue");

		m_server = this;
	}

	static private string absolute_uri_dbg = "http://192.168.1.19/api/";
	
	static private string absolute_uri_prod = "http://192.168.1.19/api/";

	static public string absolute_uri = string.Empty;
	
	static internal void Send ( Packet pc, EventHandler callback )
	
	
	
	{
		
		Send ( pc, callback, null );
		
	}
	
	static internal void SendForce ( Packet pc, EventHandler callback = null )
		
	
	{
		
		pc.callbackSuccess = callback;
		
		pc.callbackError = null;
		
		if(pc is PacketStoreState)
		{
			pc.Cript();
		}
		
		// Once a session id has been stored, each packet sent carries it as the ss field.
		if(ss != string.Empty)
		{
			pc.m_form.AddField("ss", ss);
		}
		
		ServerHandler.m_server.StartCoroutine ( "WebRequest", pc );
		
	}
	
	static internal void Send ( Packet pc, EventHandler callbackSuccess, EventHandler callbackError )
		
	
	
	{
		
		pc.callbackSuccess = callbackSuccess;
		
		pc.callbackError = callbackError;
		
		
		
		
		
		if(pc is PacketStoreState)
		{
			pc.Cript();
		}
		
		if(ss != string.Empty)
		{
			pc.m_form.AddField("ss", ss);
		}
		
		m_server.AddPacketToQueu(pc);
	}
	
	internal void AddPacketToQueu ( Packet pc )
		
	
	
	{
		
		
		
		m_Packets.Enqueue ( pc );
		
	}
	
	IEnumerator SendPacketQueue ()
		
	
	
	{
		
		
		
		while ( true )
			
		{
			
			
			
			// m_WaitResponse stays true until the dequeued packet's reply is processed, so only
			// one queued request is in flight at a time. The rest are checked again every 0.5 s.
			while ( this.m_Packets.Count > 0 && ! m_WaitResponse )
				
			{
				
				
				
				m_WaitResponse = true;
				
				
				
				Packet pc = this.m_Packets.Dequeue ();
				m_WaitPacket = pc;
				
				StartCoroutine ( "WebRequest", pc );
				
				
				
				yield return new WaitForSeconds ( 0.001f );
				
			}
			
			
			
			yield return new WaitForSeconds ( 0.5f );
			
		}
		
		
		
	}
	
	IEnumerator WebRequest ( Packet pc )
		
	
	
	{
		
		WWW w = new WWW ( absolute_uri + pc.GetAddUrl (), pc.m_form );


		
		yield return w;
		if(World.debug)
		{
			Debug.LogWarning(pc.GetType() + " == " + w.text);
		}
		pc.Decript(w);
		pc.ProcessResponceData ( w );
		
		w.Dispose();
		w = null;
		
		// Forced packets are never m_WaitPacket, so their replies do not release the queue.
		if (pc == m_WaitPacket)
			this.m_WaitResponse = false;
		
		yield return 0;
		
	}
}
