using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The detonators a level gives: a slot for each DetonatorType, in the enum's order. A slot is a
/// DetonatorScript held in the toolbar (its taps and drags go to the Board), with a KeyIconScript
/// showing its type, grayed out while the slot is empty, and a DetonatorCounterScript child.
/// </summary>
public class ToolbarScript : MonoBehaviour {

    public List<DetonatorScript> slots;
    /// <summary>
    /// A detonator dropped closer than this to a slot goes back to the toolbar.
    /// </summary>
    public float slotRadius = 0.5f;
    public AudioClip takeSound;
    public AudioClip putSound;

    private Board board;
    private ApplicationModel applicationModel;
    private int[] counts;
    private bool frozen, locked;

    public void Init(Board board, int[] counts)
    {
        this.board = board;
        this.counts = counts;
        applicationModel = FindObjectOfType<ApplicationModel>();
        frozen = false;
        locked = false;

        for (int n = 0; n < slots.Count; n++)
        {
            slots[n].parent = board;
            slots[n].freezed = false;
            slots[n].GetComponent<KeyIconScript>().Init(n);
            UpdateSlot((DetonatorType)n);
        }
    }

    public int GetCount(DetonatorType type)
    {
        return counts[(int)type];
    }

    public Vector3 GetSlotPosition(DetonatorType type)
    {
        return slots[(int)type].transform.position;
    }

    public Vector3 GetSlotCounterPosition(DetonatorType type)
    {
        return GetCounter(type).transform.position;
    }

    public bool IsOver(Vector2 point)
    {
        foreach (DetonatorScript slot in slots)
        {
            if (Vector2.Distance(point, slot.transform.position) < slotRadius)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Takes one detonator of the type out of its slot, as a new piece for the board.
    /// </summary>
    public DetonatorScript RetrieveDetonator(DetonatorType type, bool playSound)
    {
        counts[(int)type]--;
        UpdateSlot(type);

        if (playSound)
        {
            applicationModel.PlaySound(takeSound);
        }

        return board.CreateDetonator(type);
    }

    /// <summary>
    /// Puts a detonator taken off the board back into its slot; recordMove records it for undo as
    /// a move from the cell it stood on.
    /// </summary>
    public void AddDetonator(DetonatorScript detonator, bool playSound, bool recordMove)
    {
        DetonatorType type = detonator.GetDetonatorType();

        if (recordMove)
        {
            board.AddMove(new BoardMove { moveType = BoardMove.BoardMoveType.MOVE_BOARD_TO_TOOLBAR, fromX = detonator.posX, fromY = detonator.posY,
                fromDirection = detonator.direction, toSlot = type });
        }

        counts[(int)type]++;
        UpdateSlot(type);

        if (playSound)
        {
            applicationModel.PlaySound(putSound);
        }

        Destroy(detonator.gameObject);
    }

    /// <summary>
    /// The tutorial's freeze (levelLock false) and the board's own lock (true) are kept apart, so
    /// that ending one leaves the other.
    /// </summary>
    public void Freeze(bool levelLock)
    {
        SetFreezed(true, levelLock);
    }

    public void Unfreeze(bool levelLock)
    {
        SetFreezed(false, levelLock);
    }

    public void TurnOnCounters()
    {
        foreach (DetonatorScript slot in slots)
        {
            slot.GetComponentInChildren<DetonatorCounterScript>().SetVisible(true);
        }
    }

    public void TurnOffCounters()
    {
        foreach (DetonatorScript slot in slots)
        {
            slot.GetComponentInChildren<DetonatorCounterScript>().SetVisible(false);
        }
    }

    private DetonatorCounterScript GetCounter(DetonatorType type)
    {
        return slots[(int)type].GetComponentInChildren<DetonatorCounterScript>();
    }

    private void UpdateSlot(DetonatorType type)
    {
        GetCounter(type).SetValue(counts[(int)type]);
        slots[(int)type].GetComponent<KeyIconScript>().SetGrayout(counts[(int)type] == 0);
    }

    private void SetFreezed(bool freeze, bool levelLock)
    {
        if (levelLock)
        {
            locked = freeze;
        }
        else
        {
            frozen = freeze;
        }

        foreach (DetonatorScript slot in slots)
        {
            slot.freezed = frozen || locked;
        }
    }
}
