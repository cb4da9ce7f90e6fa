using UnityEngine;
using DG.Tweening;

/// <summary>
/// Number wheel of six values turned in 60° steps; every touching pair of values must add up to 9.
/// </summary>
public class Round026 : ConditionBase
{
	const int count = 6;

	const int targetSum = 9;

	public int[] values;

	public Round026[] nearRounds;

	public int GetValue(int index)
	{
		float angle = transform.localRotation.eulerAngles.z;

		// Turns the z rotation, rounded to whole degrees so 119.9999° reads as 120°, into a step
		// count; the +1 offset and the index are added on top and wrapped once, e.g. 120° and
		// index 4 give 7 - 6 = 1.
		int shift = Mathf.RoundToInt(angle) % 360 / 60;
		shift++;
		shift += index;

		if (shift >= count) shift -= count;

		return values[shift];
	}

	private int InverseIndex(int index)
	{
		int inverseIndex;

		// The touching slot on the neighbour sits half a turn away, e.g. 1 ↔ 4.
		if (index >= count / 2)
		{
			inverseIndex = (index - count / 2);
		}
		else
		{
			inverseIndex = (index + count / 2);
		}

		return inverseIndex;
	}

	public override void Check()
	{
		CheckIt();
	}

	public override bool IsTrue()
	{
		return CheckIt();
	}

	public override bool CheckIt()
	{
		for (int i = 0, c = nearRounds.Length; i < c; i++)
		{
			// Empty neighbour slots are skipped.
			if (nearRounds[i] != null)
			{
				var op = nearRounds[i];

				Log.log("[Round026] (" + i + ") " + GetValue(i) + " + (" + InverseIndex(i) + ") " + op.GetValue(InverseIndex(i)));

				if (GetValue(i) + op.GetValue(InverseIndex(i)) != targetSum) return false;
			}
		}

		Log.log("[Round026] TRUE");

		return true;
	}

	public void DebugLog()
	{
		Log.log("[Round026] " + GetValue(0));
	}
}
