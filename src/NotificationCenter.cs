/*
 * Name-keyed event registry kept as two parallel lists, where entry i of names belongs to handler
 * i of notifications; every add and remove changes both at the same index so they stay aligned.
 * One name may map to many handlers. postNotificationEvent calls each handler registered under the
 * name in registration order, passing the same Notification to all of them, or null when none is
 * given.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class NotificationCenter:SingleTon<NotificationCenter>
{
	public delegate void NotificationDelegate(Notification notifi);

	private List<NotificationDelegate> notifications;
	private List<string> names;

	public NotificationCenter ()
	{
		notifications=new List<NotificationDelegate>();
		names=new List<string>();
	}

	/// <summary>
	/// 添加消息
	/// </summary>
	/// <param name="name"></param>
	public void AddNotificationEvent(string name,NotificationDelegate  notification)
	{
		Debug.LogWarning("Add "+notification.Target+"."+notification.Method);
		// A handler counts as a duplicate only if it is already paired with the same name.
		if(names.Where((n,i)=>n==name&&notifications[i]==notification).Any())
		{
			Debug.Log("重复添加消息");
		}
		else
		{
			names.Add(name);
			notifications.Add(notification);
		}
	}

	/// <summary>
	/// 移除消息
	/// </summary>
	/// <param name="name"></param>
	public void RemoveNotificationEvent(string name,NotificationDelegate notification=null)
	{
		// With a handler given, only the first entry matching both the name and that handler is
		// removed; with null, every entry under the name is removed.
		if(isHaveNotification(name))
		{
			if(notification!=null)
			{
				Debug.LogWarning("Remove "+notification.Target+" "+notification.Method);
			}
			for(int i=0;i<names.Count;i++)
			{
				if(name==this.names[i])
				{	
					if(notification!=null)
					{
						if(notification==notifications[i])
						{
							names.RemoveAt(i);
							notifications.RemoveAt(i);
							break;
						}
					}
					else
					{
						names.RemoveAt(i);
						notifications.RemoveAt(i);
						// Stepping i back makes the next pass recheck the slot the following entry
						// shifted into; for names [a, a, b], removing index 0 moves the second a
						// to 0, which would otherwise be skipped.
						i--;
					}
                }
			}
        }
		else
		{
			Debug.Log("未找到你要移除的消息名");
		}

	}

    /// <summary>
    /// 响应消息
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="currentNotifiction">Current notifiction.</param>
    public void postNotificationEvent(string name,Notification currentNotifiction=null)
	{
        if (isHaveNotification(name))
        {
            // Handlers run against copies of both lists, so a handler that adds or removes
            // registrations cannot shift the indexes this loop walks. A handler removed mid-post
            // still runs in this pass, and one added mid-post waits for the next post.
            List<string> tempName = new List<string>();
            List<NotificationDelegate> tempEvent = new List<NotificationDelegate>();

            foreach (string registeredName in names)
            {
                tempName.Add(registeredName);
            }

            foreach (NotificationDelegate registeredHandler in notifications)
            {
                tempEvent.Add(registeredHandler);
            }

            for (int i = 0; i < tempName.Count; i++)
            {

                if (name == tempName[i])
                {
                    NotificationDelegate handler = tempEvent[i];

                    if (handler != null)
                    {
                        handler(currentNotifiction);

                        Debug.LogWarning("Post " + handler.Target + " " + handler.Method);
                    }
                }
            }

            tempName.Clear();
            tempEvent.Clear();

            tempName = null;
            tempEvent = null;
        }
    }

    /// <summary>
    /// Determines whether this instance is have notification the specified name.
    /// </summary>
    /// <returns><c>true</c> if this instance is have notification the specified name; otherwise, <c>false</c>.</returns>
    /// <param name="name">Name.</param>
    public bool isHaveNotification(string name)
	{
		// True when at least one handler is registered under exactly this name, compared with
		// ordinal string equality.
		if(names.Contains(name))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

}
