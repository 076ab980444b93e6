/*
 * Holds the shared actor type codes, the advertisement and market states, and the current market
 * state, which starts at DEFAULT.
 */
using UnityEngine;


public class Globals : MonoBehaviour {
	
	/// <summary>
	/// Each actor kind has its own numeric block, whose FIRST and LAST markers share values with
	/// real members. For example, A_SOUL_FIRST and A_Normal are both 101 and A_SOUL_LAST is 199,
	/// while A_Spell_Fire_Fire (3060) lies outside every block.
	/// </summary>
	public enum eActorTypes 
	{
		A_STORAGE_FIRST = 1,
		A_Storage_Coal = 1,
		A_Storage_Wood = 2,
		A_Storage_Water = 3,
		A_STORAGE_LAST = 9,

		A_STATION_FIRST = 10,
		A_Kettle = 10,
		A_BigKettle = 11,
		A_Pump = 12,
		A_BigPump = 13,
		A_Wheel = 14,
		A_Wood = 15,
		A_Coal = 16,
		A_Cage = 17,
		A_CentralKettle = 18,
		A_STATION_LAST = 99,

		A_SOUL_FIRST = 101,
		A_Normal = 101,
		A_Fat = 102,
		A_Strong = 103,
		A_Spit = 104,
		A_Urinate = 105,
		A_Hypnotize = 106,
		A_Thief = 107,
		A_Spy = 108,
		A_Boss = 109,
		A_SOUL_LAST = 199,

		A_MONSTER_FIRST = 201,
		A_Spider = 201,
		A_Bug = 202,
		A_Trader = 203,
		A_DevilSmall = 204,
		A_Devil = 205,
		A_Bangladeso = 206,
		A_MONSTER_LAST = 299,

		A_SPELL_FIRST = 300,
		A_Spell_Fork = 300,
		A_Spell_BuBuBu = 301,
		A_Spell_Sleep = 302,
		A_Spell_BigCry = 303,
		A_Spell_HeavenLight = 304,
		A_Spell_Lantern = 305,
		A_Spell_Fire = 306,
		A_Spell_CallDevil = 307,
		A_Spell_MaxFire = 308,
		A_Spell_ClearWater = 309,
		A_Spell_ResourceMax = 310,
		A_SPELL_LAST = 399,
		
		A_Spell_Fire_Fire = 3060
	
	}

	public enum eADSMarketState
	{
		DEFAULT										= 0,

		PLEASE_WAIT_FOR_REFRESH_MARKET				= 1,
		PLEASE_WAIT_FOR_BYING						= 2,

		RESET_SCREEN								= 3,
		
		NO_ADS										= 4,
	}

	public static eADSMarketState ADSMarketStte = eADSMarketState.DEFAULT;

};
