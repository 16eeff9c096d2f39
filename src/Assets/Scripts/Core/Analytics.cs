/*
 * Turns game events into log lines at the Analytics level unless isDisabledAnalytics is set. Awake
 * makes the newest instance the static singletone that callers reach. Most events go straight out
 * through Send. Piastre events go through Transaction, which holds them in a list between
 * UseTransactionBuffer and PushTransactionList. Overload and battle are reported only when their
 * state turns on.
 */
using System.Collections.Generic;
using UnityEngine;

// The analytics service is not here: each event with its parameters goes to the game's Log.
public class Analytics : MonoBehaviour
{
    public static Analytics singletone;
    public static string country = "";
    public static bool isDisabledAnalytics;

    public bool gamePlaySceneLoaded;

    bool useTransactionBuffer;
    readonly List<string> transactions = new List<string>();
    bool inBattle;
    bool overloaded;

    void Awake()
    {
        singletone = this;
    }

    public void EventProgressReset() { Send("ProgressReset"); }
    public void EventJournalFirstTap() { Send("JournalFirstTap"); }
    public void EventTutorial(string step) { Send("Tutorial", step); }
    public void EventShopFrom(string screen) { Send("ShopFrom", screen); }
    public void EventShipAchieved(string shipId) { Send("ShipAchieved", shipId); }
    public void EventQuestStarted(NewEvent quest) { Send("QuestStarted", quest.ID); }
    public void EventQuestEnded(NewEvent quest) { Send("QuestEnded", quest.ID); }
    /// <summary>
    /// The step sent is EXE.Get() as text, the index of the command the event is on.
    /// </summary>
    public void EventQuestStepComplete(NewEvent quest, bool accepted) { Send("QuestStepComplete", quest.ID, quest.EXE.Get().ToString(), accepted.ToString()); }
    public void EventQuestStepComplete(string questId, string step) { Send("QuestStepComplete", questId, step); }
    public void EventQuestInterrupted(string questId, string step) { Send("QuestInterrupted", questId, step); }
    public void EventPiastrIn(string source, string amount) { Transaction("PiastrIn", source, amount); }
    public void EventPiastrOut(string target, string amount) { Transaction("PiastrOut", target, amount); }

    // Sent when the hold becomes overloaded.
    public void EventShipOverload(float capacity, float mass)
    {
        if (mass > capacity && !overloaded)
        {
            Send("ShipOverload", capacity.ToString(), mass.ToString());
        }
        // Stored after the check, so a second call while still overloaded sends nothing, and
        // dropping to mass <= capacity re-arms it. With capacity 100, masses 120, 130, 90, 110
        // send for 120 and 110.
        overloaded = mass > capacity;
    }

    // Sent when a battle begins.
    public void CheckForGoingBattle(bool battle)
    {
        if (battle && !inBattle)
        {
            Send("GoingBattle");
        }
        inBattle = battle;
    }

    // Piastre events wait in a list until PushTransactionList.
    public void UseTransactionBuffer()
    {
        useTransactionBuffer = true;
    }

    public void PushTransactionList()
    {
        // Buffered lines are written in the order they were added, already in the "name: what,
        // amount" form, and the list is emptied; a push with nothing held only turns buffering
        // off.
        useTransactionBuffer = false;
        foreach (string transaction in transactions)
        {
            Log.Out(Log.Lvl.Analytics, transaction);
        }
        transactions.Clear();
    }

    void Transaction(string name, string what, string amount)
    {
        // Checked here as well as in Send, so while disabled, piastre events are not even kept in
        // the buffer.
        if (isDisabledAnalytics)
        {
            return;
        }
        if (useTransactionBuffer)
        {
            transactions.Add(name + ": " + what + ", " + amount);
        }
        else
        {
            Send(name, what, amount);
        }
    }

    void Send(string name, params string[] parameters)
    {
        if (!isDisabledAnalytics)
        {
            Log.Out(Log.Lvl.Analytics, parameters.Length > 0 ? name + ": " + string.Join(", ", parameters) : name);
        }
    }
}
