/*
 * Declares delegate signatures for predicates, a comparison and a speed measure over sensoryItem
 * values.
 */
using UnityEngine;

public delegate bool isFocusForAICreature( sensoryItem s ); 
public delegate bool isDistractionForAICreature( sensoryItem s );
public delegate bool isFirstTargetMoreInteresting( sensoryItem s1, sensoryItem s2 );
public delegate float AIexaminationSpeedCriteria( sensoryItem script );
