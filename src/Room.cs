/*
 * Holds one node of the map graph: a name, a type string that stays null until SetRoomType, and a
 * completed flag. Two ArrayLists of neighbouring Rooms hold forward links and back links, which
 * callers fill and walk by name.
 */
using System.Collections;
using UnityEngine;

public class Room
{
    private string roomName;
    private ArrayList linkingRoom;
    private ArrayList linkingBackRoom;
    private string roomType;
    private bool hasCompleted;

    public Room(string roomName)
    {
        this.roomName = roomName;
        linkingRoom = new ArrayList();
        linkingBackRoom = new ArrayList();
        hasCompleted = false;
    }
    public void SetHasCompleted(bool b)
    {
        this.hasCompleted = b;
    }
    public bool GetHasCompleted()
    {
        return this.hasCompleted;
    }
    public string GetRoomName()
    {
        return this.roomName;
    }
    /// <summary>
    /// Returns the stored list itself, so changes made by callers change this room's links.
    /// </summary>
    public ArrayList GetLinkingBackRoom()
    {
        return this.linkingBackRoom;
    }
    public ArrayList GetLinkingRoom()
    {
        return this.linkingRoom;
    }
    public void AddLinkingBackRoom(Room room)
    {
        linkingBackRoom.Add(room);
    }
    public void AddLinkingRoom(Room room)
    {
        linkingRoom.Add(room);
    }
    public void SetRoomType(string type)
    {
        roomType = type;
    }
    public string GetRoomType()
    {
        return roomType;
    }
}
