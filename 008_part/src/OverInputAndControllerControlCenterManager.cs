/*
 * Declares collision on/off modes, a self-or-external input choice, and a character-update event
 * contract.
 */
using LorlaRo.Common;
using UnityEngine;

public enum OverLiveCollisionMode
{ NoCollision, Collision }


public interface ICharacterNotifier
{
    event System.Action<Transform, bool> NotifyLocalCharacterUpdate;
}

public enum InputType { Self, External }
