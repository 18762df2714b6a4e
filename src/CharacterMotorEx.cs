/*
 * The motor of a walking character; an ambient trigger knows a character by this component.
 */
using UnityEngine;

public class CharacterMotorEx : MonoBehaviour
{
}
