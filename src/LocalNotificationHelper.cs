/*
 * Schedules and cancels local notifications through static calls on an Android Java class. A
 * notification type string is turned into the numeric id, message, destination page and channel
 * that the native side receives. Each type's notification reference is looked up in PlayerPrefs
 * under a key built from the type. Cancelling by type first reads that key to find what to cancel,
 * and getNotificationRefFromType then consumes the key by deleting it. createAllChannels registers
 * four channel ids, of which only chest and general are chosen by getChannelIdBasedOnType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class LocalNotificationHelper
{
    public static int STATUS_CANCELLED = 0;
    public static int STATUS_SCHEDULED = 1;
    public static int STATUS_CLICKED = 2;

    /// <summary>
    /// Ids passed to the native scheduler. getIdFromType maps only the two kit types to their own
    /// ids.
    /// </summary>
    public static int ID_KIT_UNLOCKS = 1;
    public static int ID_KIT_STARTS_REMINDER = 2;
    public static int ID_QUICK_MATCH_PLAY_REMINDER = 3;
    public static int ID_OPEN_GAME_REMINDER = 4;
    public static int ID_FTUE_QUICK_MATCH_1 = 5;
    public static int ID_FTUE_QUICK_MATCH_2 = 6;
    public static int ID_FTUE_QUICK_MATCH_3 = 7;
    public static int ID_FTUE_STADIUM_BUILT = 8;
    public static int ID_TRAINING_CENTER = 9;
    public static int ID_TRAINING_CENTER_REMINDER = 10;

    public static String splitter = ";:split:;";
    static string android_notification_listener = "com.pelrovo.unityandroidbridge.NotificationHandler";
    public static string TYPE_KIT_UNLOCKS = "KIT_UNLOCKS";
    public static string TYPE_KIT_STARTS_REMINDER = "KIT_STARTS_REMINDER";
    public static string TYPE_QUICK_MATCH_PLAY_REMINDER = "QUICK_MATCH_PLAY_REMINDER";
    public static string TYPE_OPEN_GAME_REMINDER = "OPEN_GAME_REMINDER";
    public static string TYPE_FTUE_QUICK_MATCH_1 = "FTUE_QUICK_MATCH_1";
    public static string TYPE_FTUE_QUICK_MATCH_2 = "FTUE_QUICK_MATCH_2";
    public static string TYPE_FTUE_QUICK_MATCH_3 = "FTUE_QUICK_MATCH_3";
    public static string TYPE_FTUE_STADIUM_BUILT = "FTUE_STADIUM_BUILT";
    public static string TYPE_TRAINING_CENTER = "TRAINING_CENTER";
    public static string TYPE_TRAINING_CENTER_REMINDER = "TRAINING_CENTER_REMINDER";

    public static string CHANNEL_ID_GENERAL = "general";
    public static string CHANNEL_ID_CHEST = "chest";
    public static string CHANNEL_ID_REWARD = "reward";
    public static string CHANNEL_ID_LEAGUE = "league";
    /// <summary>
    /// Builds the PlayerPrefs key for a type, so KIT_UNLOCKS becomes LOCAL_PN_KIT_UNLOCKS.
    /// </summary>
    public static String getLocalPnPrefKeyFromType(string pn_type)
    {
        return "LOCAL_PN_" + pn_type;
    }
    /// <summary>
    /// Only the two kit types get their own ids. Every other type gets 1, the same id as
    /// KIT_UNLOCKS.
    /// </summary>
    public static int getIdFromType(string notification_type){
        if(notification_type == TYPE_KIT_UNLOCKS){
            return ID_KIT_UNLOCKS;
        }else if(notification_type == TYPE_KIT_STARTS_REMINDER){
            return ID_KIT_STARTS_REMINDER;
        }

        return 1;
    }
    /// <summary>
    /// Removes every occurrence of type plus an underscore and parses what is left. For example,
    /// ("KIT_UNLOCKS_42", "KIT_UNLOCKS") gives 42. A remainder that isn't an integer gives -1.
    /// </summary>
    public static int stripIdFromType(string type_with_id,string type){
        string id_str = type_with_id.Replace(type+"_","");

        int ret_val = -1;
        if (int.TryParse(id_str, out ret_val)) 
        {
            return ret_val;
        }
        return -1;
    }
    /// <summary>
    /// All three branches return the same dashboard prefab path, so every type gets the same
    /// destination_page.
    /// </summary>
    public static string getPrefabPathFromType(string notification_type){
        if(notification_type == TYPE_KIT_UNLOCKS){
            return "Dashboard/DashboardPage";
        }else if(notification_type == TYPE_KIT_STARTS_REMINDER){
            return "Dashboard/DashboardPage";
        }

        return "Dashboard/DashboardPage";
    }
    /// <summary>
    /// Types other than the two kit types get an empty message.
    /// </summary>
    public static string getMessageForType(string notification_type){
        if(notification_type == TYPE_KIT_UNLOCKS){
            return "Kit unlocked!";
        }else if(notification_type == TYPE_KIT_STARTS_REMINDER){
            return "Oops! You forgot to unlock a kit!";
        }

        return "";
    }
    /// <summary>
    /// The delay is passed through checkAndGetDeferredTimeInMillis before use. The id, destination
    /// page and channel all come from notification_type, so an unrecognised type is scheduled under
    /// id 1 on the general channel.
    /// </summary>
    public static void scheduleNotification(string notification_type,long delayMs,string title,string message,string notification_ref){

        delayMs = checkAndGetDeferredTimeInMillis(delayMs,notification_type);
        
        AndroidJavaClass AndroidNotificationListener = new AndroidJavaClass(android_notification_listener);
        if(AndroidNotificationListener!=null){
            AndroidNotificationListener.CallStatic("scheduleNotification",
                                                    getIdFromType(notification_type),//id
                                                    delayMs,//time
                                                    notification_type,//type
                                                    notification_ref,//reference
                                                    title,//title
                                                    message,//message
                                                    message,//ticker
                                                    "",//subtext
                                                    "push_notification_icon",//icon
                                                    getPrefabPathFromType(notification_type),//destination_page
                                                    false,
                                                    true,
                                                    getChannelIdBasedOnType(notification_type)
                                                    
                                                    
                                                    );
        }
    }
    /// <summary>
    /// A null reference skips the native call entirely. The id sent with the reference is
    /// recomputed from type, so it equals the id scheduleNotification used for that type.
    /// </summary>
    public static void cancelScheduledNotification(string notification_ref,string type){
        if(notification_ref!=null){
            AndroidJavaClass AndroidNotificationListener = new AndroidJavaClass(android_notification_listener);
            if(AndroidNotificationListener!=null){
                AndroidNotificationListener.CallStatic("cancelScheduledNotification",notification_ref,type,getIdFromType(type));
            }
        }
    }
    /// <summary>
    /// Reads each type's reference without deleting it, so each key is still present for the status
    /// step after the loop.
    /// </summary>
    public static void cancelScheduledNotifications(String[] types){
        foreach(string type in types){
            if(UnityEngine.PlayerPrefs.HasKey(getLocalPnPrefKeyFromType(type))){
                cancelScheduledNotification(UnityEngine.PlayerPrefs.GetString(getLocalPnPrefKeyFromType(type)),type);
            }
        }
        // This must come after the cancel loop, because it deletes each type's PlayerPrefs key
        // through getNotificationRefFromType. Running it first would leave the loop no reference
        // to cancel.
        sendLocalPnCancelledStatusToServer(types);
    }
    /// <summary>
    /// Calls a parameterless native method and leaves PlayerPrefs alone, so the stored references
    /// remain afterwards.
    /// </summary>
    public static void cancelAllScheduledNotifications(){
        AndroidJavaClass AndroidNotificationListener = new AndroidJavaClass(android_notification_listener);
        if(AndroidNotificationListener!=null){
            AndroidNotificationListener.CallStatic("cancelScheduledNotifications");
        }
    }
    /// <summary>
    /// Collects each type's stored reference and, as a side effect, deletes each type's PlayerPrefs
    /// entry. Types with no entry are skipped.
    /// </summary>
    public static void sendLocalPnCancelledStatusToServer(String[] types){
        List<string> ids_list = new List<string>();
        foreach(string type in types){
            string notification_ref = getNotificationRefFromType(type);

            if(notification_ref!=null){
                ids_list.Add(notification_ref);
            }
        }
    }

    /// <summary>
    /// Returns null when the key is missing. Otherwise it returns the stored reference and deletes
    /// the key, so a second call for the same type returns null.
    /// </summary>
    public static String getNotificationRefFromType(string type){
        string ret_val = null;
        if(UnityEngine.PlayerPrefs.HasKey(getLocalPnPrefKeyFromType(type))){
            ret_val = UnityEngine.PlayerPrefs.GetString(getLocalPnPrefKeyFromType(type));
            UnityEngine.PlayerPrefs.DeleteKey(getLocalPnPrefKeyFromType(type));
        }
        return ret_val;
    }
    
    public static long checkAndGetDeferredTimeInMillis(long millis,string type = ""){
        return millis;
    }
    /// <summary>
    /// Kit types go to the chest channel and every other type goes to general. Reward and league
    /// are registered in createAllChannels but never picked here.
    /// </summary>
    public static string getChannelIdBasedOnType(string type){
        if(type == TYPE_KIT_UNLOCKS || type == TYPE_KIT_STARTS_REMINDER){
            return CHANNEL_ID_CHEST;
        }

        return CHANNEL_ID_GENERAL;
    }
    /// <summary>
    /// Registers each channel id with a display name and a description, in four separate native
    /// calls.
    /// </summary>
    public static void createAllChannels(){
        AndroidJavaClass AndroidNotificationListener = new AndroidJavaClass(android_notification_listener);
        if(AndroidNotificationListener!=null){
            AndroidNotificationListener.CallStatic("createNotificationChannel",CHANNEL_ID_GENERAL,"General","General notifications");
            AndroidNotificationListener.CallStatic("createNotificationChannel",CHANNEL_ID_REWARD,"Reward","Reward related notifications");
            AndroidNotificationListener.CallStatic("createNotificationChannel",CHANNEL_ID_LEAGUE,"League","League related notifications");
            AndroidNotificationListener.CallStatic("createNotificationChannel",CHANNEL_ID_CHEST,"Chest","Chest related notifications");
        }
    }
}
