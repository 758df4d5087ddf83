/*
 * Payload handed to NotificationCenter handlers, pairing an optional GameObject with a list of
 * arbitrary objects; the parameterless constructor leaves a null object and an empty list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class Notification
{
    private GameObject gameObject;
    private List<System.Object> gameDatas = new List<System.Object>();

    public Notification()
    {
        gameObject = null;
    }

    public Notification(GameObject gameObj, List<System.Object> datas)
    {
        gameObject = gameObj;
        // The list reference is stored as given, so later changes made through the caller's list
        // show up here.
        gameDatas = datas;
    }

    public GameObject getGameObject()
    {
        return gameObject;
    }

    public void setGameObject(GameObject gameObj)
    {
        gameObject = gameObj;
    }

    public List<System.Object> getGameDatas()
    {
        return gameDatas;
    }

    public void setGameDatas(List<System.Object> datas)
    {
        gameDatas = datas;
    }
}
