/*
 * A MonoBehaviour with no members, so it receives no messages.
 */
using System;
using UnityEngine;

[Serializable]
public class videorecorder : MonoBehaviour
{
}
