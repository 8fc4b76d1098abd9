/*
 * Captures every message sent through Unity's log callback while the component is enabled and
 * keeps the most recent ones in a bounded queue. It draws that text in an on-screen area that the
 * Show and Hide buttons toggle. The Instance getter creates a GameObject hosting the component the
 * first time it is read, and that object survives scene loads. OnEnable registers HandleLog, which
 * rebuilds the shared static text after each message. OnGUI only reads that text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 
public class DebugLogAdv : MonoBehaviour {
 
   protected static DebugLogAdv instance;
 
   public static DebugLogAdv Instance {
      get{
         if(instance==null){
            GameObject go = new GameObject("DebugLogAdv");
            instance=go.AddComponent<DebugLogAdv>();
            DontDestroyOnLoad(go);
         }
         return instance;
      }
   }
   
   private Vector2 scrollPos;
   public string output = string.Empty;
   public string stack = string.Empty;
   private static string myLog = string.Empty;
   /// <summary>
   /// Static, so every instance of the component shares one log and one queue.
   /// </summary>
   private static Queue myLogQueue = new Queue();
   bool hidden = true;
   /// <summary>
   /// Counts queue entries, not visible lines. An exception adds two entries: the message and its
   /// stack trace.
   /// </summary>
   protected int _maxLines = 30;
   
   public void Init(int maxLines)
   {
      _maxLines = maxLines;
   }
   
   public void Init(){}
 
   //Register this callback
   void OnEnable () {
      Application.RegisterLogCallback(HandleLog);
   }
   void OnDisable () {
      Application.RegisterLogCallback(null);
   }
 
   //Capture debug.log output 
   void HandleLog (string logString, string stackTrace, LogType type) {
      output = logString;
      stack = stackTrace;
      
      string newString = "\n [" + type + "] : " + output;
      myLogQueue.Enqueue(newString);
      if (type == LogType.Exception) {
         newString = "\n" + stackTrace;
         myLogQueue.Enqueue(newString);
      }
      // Example with the limit at 30: an exception arriving when 29 entries are queued raises the
      // count to 31, so the oldest entry is dropped.
      while (myLogQueue.Count > _maxLines) {
         myLogQueue.Dequeue();
      }
      
      // The whole string is rebuilt from the queue on every message so that dropped entries
      // disappear from the display too.
      myLog = string.Empty;
      foreach(string mess in myLogQueue) {
         myLog += mess;
      }
   }
   
   void OnGUI () {
      if (!hidden) 
      {
         GUI.TextArea(new Rect(0, 0, Screen.width/3, Screen.height), myLog);
         
         if (GUI.Button(new Rect(Screen.width-100, 10, 80, 20), "Hide"))
         {
            hide(true);
         }
         if (GUI.Button(new Rect(Screen.width-100, 40, 80, 20), "Clear"))
         {
            myLog = string.Empty;
            while(myLogQueue.Count>0){
               myLogQueue.Dequeue();
            }            
         }
      }
      else if (GUI.Button(new Rect(Screen.width-100, 10, 80, 20), "Show"))
      {
         hide(false);
      }
   }
   
   public void hide(bool shouldHide)
   {
      hidden = shouldHide;
   }
}
