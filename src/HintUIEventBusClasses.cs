/*
 * Plain data carriers for hint requests published on the view bus. A single request bundles
 * anchor, hint type, mood, timeout, amount and a text flag, and a double request pairs two single
 * ones.
 */
using System;
using UnityEngine;

public class SingleHintRequest
{
	public Transform Anchor;
	public HintUILogic.HintType Type;
	public Mood Mood;
	public float Timeout;
	public int Amount;
	public bool ShowText;
	public SingleHintRequest(Transform anchor, HintUILogic.HintType type, Mood mood, float timeout, int amount, bool showText)
	{
		Anchor = anchor;
		Type = type;
		Mood = mood;
		Timeout = timeout;
		Amount = amount;
		ShowText = showText;
	}
}

public class DoubleHintRequest
{
	public SingleHintRequest Request1;
	public SingleHintRequest Request2;
	public DoubleHintRequest (SingleHintRequest r1, SingleHintRequest r2)
	{
		Request1 = r1;
		Request2 = r2;
	}
}
