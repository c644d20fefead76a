/*
 * Holds the game-wide events as public delegate fields on a lazily created plain singleton.
 * Listeners subscribe with +=, and each Send method invokes its delegate only when there are
 * subscribers, so raising an event with none does nothing.
 */
using UnityEngine;
using System;

public class EventManager
{
    private static EventManager instance;

    public Action StartGame;
    public Action<int> OnScoreMultiplier;
    public Action OnLose;
    public Action OnLoseLife;
    public Action OnCollect;
    public Action<SpawnState> StateChange;

    public static EventManager Instance
    {
        get
        {
            // It is made on first access, so any Awake can subscribe without a scene object.
            if (instance == null)
                instance = new EventManager();

            return instance;
        }
    }
    
    public void SendMultiplierChanged(int _modifierValue)
    {
        if (OnScoreMultiplier != null)
            OnScoreMultiplier(_modifierValue);
    }

    public void SendStartGame()
    {
        if (StartGame != null)
            StartGame();
    }

    public void SendOnLose()
    {
        if (OnLose != null)
            OnLose();
    }

    public void SendOnLoseLife()
    {
        if (OnLoseLife != null)
            OnLoseLife();
    }

    public void SendOnCollect()
    {
        if (OnCollect != null)
            OnCollect();
    }
}
