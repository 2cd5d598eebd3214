/*
 * On impact, blinds a struck creature that has a head object, then runs the normal impact effects
 * and destruction.
 */
using UnityEngine;

public class projectileSpiderScript : projectileScript
{
	public override void impact(Collider c)
	{
		if (c.GetComponent<whenStruckScript>() && c.GetComponent<whenStruckScript>().creature && c.GetComponent<whenStruckScript>().creature.headObject)
		{
			c.GetComponent<whenStruckScript>().creature.applyeffect(basicCreatureScript.creatureEffect.BLINDED);
		}
		base.impact(c);
	}
}
