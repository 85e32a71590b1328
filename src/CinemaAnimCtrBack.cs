/*
 * Provides empty handlers for message names such as OnAttack, OnFly and OffEffect, so calls using
 * those names find a receiver that does nothing.
 */
using UnityEngine;

public class CinemaAnimCtrBack : MonoBehaviour {
	

	void OnAttack()
	{	

	}
	
	void OnAttackFinish()
	{
		
	}
	
	void OnSkillAttack(int num)
	{
		
	}
	
	void OnSkillFinish()
	{
		
	}
	
	void OnSkillEatFinish()
	{
		
	}
	
	void OnEatAttack()
	{
		
	}
	
	void OnFly()
	{
		
	}
	
	void OnDown()
	{
		
	}
	
	void OnCallThunder()
	{
		
	}
	
	void OffEffect()
	{

		
	}
}
