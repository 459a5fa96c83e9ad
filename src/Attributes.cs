/*
 * Declares an attribute type with no members, so it serves only as a marker.
 */
using System;
using UnityEngine;

public class StateVariableAttribute : System.Attribute
{
} 
