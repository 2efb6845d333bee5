/*
 * Returns value's fractional part, raised by one when negative, so -1.25 gives 0.75.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public static class MathUtils {    
	
    public static float NormolizeFloat(float value)
    {
        float floatPart = value - (int)value;
        floatPart += floatPart < 0 ? 1 : 0;
        return floatPart;
    }
}
