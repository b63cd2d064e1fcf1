/*
 * Declares CollectorStates, a three-value enum: IDLE, FOLLOWPLAYER, COLLECT.
 */
using UnityEngine;

public enum CollectorStates { IDLE, FOLLOWPLAYER, COLLECT }
