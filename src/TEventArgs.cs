/*
 * Each event carries an ID and a bag of values keyed by string, and the static queue sends events
 * to subscribers. Callers enqueue events, and Update takes them out in FIFO order, passing each
 * one to OnEventArgs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TEventArgs : EventArgs{

	public enum IDs{
		Ret_Login,
		Ret_Update_Login,
		Ret_Add_Coin,
		Ret_User_Data,
		Ret_Update_ProFile,
		Ret_Title_Data,
		Ret_Level_Data,
		Ret_Update_Challenge,
		Ret_Update_Point,
		Ret_Add_Point,
		Ret_LeaderBoard_Datas,
		Ret_LeaderBoard_Data,
		Ret_Battle_Datas,
		Ret_Challenge_Data,
		Ret_Battle_Data,
		Ret_Enemy_Datas,
	}

	public readonly IDs ID;
	private Dictionary<string , object> FParams = new Dictionary<string , object>();

	public TEventArgs(IDs _id){
		ID = _id;
	}
	public static Queue<TEventArgs> EventQueue = new Queue<TEventArgs>();
	public delegate void OnEventArgsHandler (TEventArgs e);

	public static event OnEventArgsHandler OnEventArgs;
	 
	public void Add(string key , object data){
		// A duplicate key throws ArgumentException.
		FParams.Add (key , data);
	}

	public object Get(string key){
		object v = null;
		FParams.TryGetValue(key,out v);
		return v;
	}

	public T Get<T> (string key){
		object v = null;
		FParams.TryGetValue (key , out v);
		// A missing key yields null, which throws when T is a value type.
		return (T)v;
	}

	public static void Update(){
		// Handlers that enqueue new events see them handled in this same call.
		while (EventQueue.Count != 0) {
			TEventArgs e = EventQueue.Dequeue ();
			// With no subscribers, dequeued events are dropped.
			if (OnEventArgs != null) {
				OnEventArgs (e);
			}
		}
	}
}
