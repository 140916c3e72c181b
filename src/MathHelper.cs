/*
 * Static helpers for integer ranges, rounding, angles, bit flags, times of day, and extension
 * methods on Vector2, Vector3, Quaternion and Transform. The methods are independent of each
 * other, except that round_to_multiple builds on ceil_to_multiple and floor_to_multiple, and
 * jitter uses abs.
 */
using UnityEngine;
using System;

public static class MathHelper
{
    private const float SECONDS_PER_MINUTE = 60f;
    private const float SECONDS_PER_HOUR = 3600f;

    /* ------ General Math ------ */
    public static int wrap(int value, int min, int max)
    {
        int width = max - min + 1;

        if (value < min)
        {
            value += width * ((min - value) / width + 1);
        }

        return min + (value - min) % width;
    }

    /// <summary>
    /// A half-open range: min is included and max is excluded.
    /// </summary>
    public static bool within(int index, int min_var, int max_var)
    {
        return (index >= min_var && index < max_var);
    }

    public static bool within(float index, float min_var, float max_var)
    {
        return (index >= min_var && index < max_var);
    }
    
    public static bool within_inclusive(int index, int min_var, int max_var)
    {
        return (index >= min_var && index <= max_var);
    }
    
    public static bool within_inclusive(float index, float min_var, float max_var)
    {
        return (index >= min_var && index <= max_var);
    }

    public static double min(double a, double b)
    {
        return (a < b ? a : b);
    }

    public static double max(double a, double b)
    {
        return (a > b ? a : b);
    }
    
    public static double clamp(double value, double min, double max)
    {
        if (value < min)
        {
            return min;
        }
        if (value > max)
        {
            return max;
        }
        return value;
    }
    
    public static Vector3 comp_mult(Vector3 left, Vector3 right)
    {
        return new Vector3(left.x * right.x, left.y * right.y, left.z * right.z);
    }
    
    /// <summary>
    /// A non-positive maximum gives 0 rather than dividing.
    /// </summary>
    public static float compute_percent(float current_value, float current_max)
    {
        if (current_max > 0.0f)
        {
            return current_value / current_max;
        }
        return 0.0f;
    }
    
    public static float hours_to_seconds(float hours)
    {
        return hours * SECONDS_PER_HOUR;
    }
    
    public static float minutes_to_seconds(float minutes)
    {
        return minutes * SECONDS_PER_MINUTE;
    }
    
    /*
    This function takes a positive integer and appends the correct
    ordinal suffix eg:  1 -> "1st", 2 -> "2nd", 11 -> "11th" etc..
    */
    
    public static string make_ordinal(int val)
    {
        int val_to_use = val;
        
        // Up to 20 the raw value goes to the switch, so 11 to 13 fall to the default and get "th".
        // Above 20, 11 to 13 of each hundred map to 0 and anything else uses its last digit.
        // Example: 22 gives "22nd" and 112 gives "112th".
        if (val > 20) // don't do this for anything less that 20, we can get the behavior we want from the switch
        {
            val_to_use = (val % 100 >= 11 && val % 100 <= 13) ? 0 : val % 10;
        }
        
        switch (val_to_use)
        {
        case 1:
            return val + "st";
            
        case 2:
            return val + "nd";
            
        case 3:
            return val + "rd";
            
        default:
            return val + "th";
        }
    }
    
    // assume rects are round (circular) with the coords going from the upper left to the bottom right
    public static bool aabb_intersection(Rect A, Rect B)
    {
        // Adding half-sizes turns each corner into a centre. Each axis test then checks whether
        // the centre distance is under the sum of the half-sizes, so rectangles that only touch do
        // not count.
        float[] A_rad = new float[2] { A.width * 0.5f, A.height * 0.5f };
        float[] B_rad = new float[2] { B.width * 0.5f, B.height * 0.5f };

        return (
                System.Math.Abs(A.x - B.x + A_rad[0] - B_rad[0]) < (A_rad[0] + B_rad[0]) &&
                System.Math.Abs(A.y - B.y + A_rad[1] - B_rad[1]) < (A_rad[1] + B_rad[1])
               );
    }

    public static float random_biased_lerp(float from, float to, float power)
    {
        // Random.value lies in [0, 1]. A power above 1 pushes the random value toward 0, so the
        // result leans toward `to`. Example: power 2 and a roll of 0.5 give a lerp factor of 0.75.
        return Mathf.Lerp(from, to, 1f - Mathf.Pow(UnityEngine.Random.value, power));
    }

    public static float convert_360_degrees_to_180_degrees(float in_angle)
    {
        float angle = in_angle % 360.0f;
        // The result lies in [-180, 180); % keeps the sign, so -270 is brought up to 90.
        return angle < -180.0f ? angle + 360.0f : angle < 180.0f ? angle : angle - 360.0f;
    }
    
    public static bool is_point_in_circle(float x1, float y1, float x2, float y2, float r)
    {
        float delta_x = x1 - x2;
        float delta_y = y1 - y2;
        // Comparing squared distances avoids a square root. Points exactly on the circle are
        // outside.
        return delta_x * delta_x + delta_y * delta_y < r * r;
    }
    
    public static uint bitwise_value_set(uint value, int index, bool on_off)
    {
        if (on_off) 
        {
            // The index is masked to 0–31, so index 33 sets bit 1.
            value |= ((uint)1 << (index & 31));
        }
        else
        {
            value &= ~((uint)1 << (index & 31));
        }
    
        return value;
    }

    public static bool bitwise_value_get(uint value, int index)
    {
        return ((value & (1 << index)) != 0);
    }

    /* ------ Extended Vector3 Extentions ------ */
    public static bool is_nan(this Vector3 vect)
    {
        return float.IsNaN(vect.x) || float.IsNaN(vect.y) || float.IsNaN(vect.z);
    }
    
    public static bool is_nan(this Quaternion quat)
    {
        return float.IsNaN(quat.w) || float.IsNaN(quat.x) || float.IsNaN(quat.y) || float.IsNaN(quat.z);
    }

    public static bool approximately(this Vector2 a, Vector2 b)
    {
        return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y);
    }
    
    public static bool approximately(this Vector3 a, Vector3 b)
    {
        return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y) && Mathf.Approximately(a.z, b.z);
    }
    
    public static void abs(ref Vector3 vector)
    {
        vector.x = Mathf.Abs(vector.x);
        vector.y = Mathf.Abs(vector.y);
        vector.z = Mathf.Abs(vector.z);
    }

    public static void jitter(ref Vector3 vector, Vector3 range)
    {
        // Taking the absolute value first keeps each random offset symmetric even when a range
        // component is negative.
        abs(ref range);
        vector += new Vector3(UnityEngine.Random.Range(-range.x, range.x), UnityEngine.Random.Range(-range.y, range.y), UnityEngine.Random.Range(-range.z, range.z));
    }

    public static int round_to_multiple(float value, int multiple)
    {
        // A zero multiple truncates toward zero through the cast.
        if(0 == multiple)
        {
            return (int)value;
        }
        
        multiple = Mathf.Abs(multiple);
        
        int ceil = ceil_to_multiple(value, multiple);
        int floor = floor_to_multiple(value, multiple);
        
        float ceil_delta = ceil - value;
        float floor_delta = value - floor;
        
        // Ties round up. Example: 15 with multiple 10 has ceil 20 and floor 10, both 5 away, so it
        // returns 20.
        if(ceil_delta <= floor_delta)
        {
            return ceil;
        }
        
        return floor;
    }

    public static int ceil_to_multiple(float value, int multiple)
    {
        int result = Mathf.CeilToInt(value);
        if(0 == multiple)
        {
            return result;
        }
        
        multiple = Mathf.Abs(multiple);
        
        if(result == multiple)
        {
            return result;
        }
        
        if(result % multiple == 0)
        {
            return result;
        }
        
        // Rounds up for negatives too. Example: -5 with multiple 10 gives 0.
        return Mathf.CeilToInt((float)result / multiple) * multiple;
    }

    public static int floor_to_multiple(float value, int multiple)
    {
        int result = Mathf.FloorToInt(value);
        if(0 == multiple)
        {
            return result;
        }
        
        multiple = Mathf.Abs(multiple);
        
        if(result == multiple)
        {
            return result;
        }

        if(result % multiple == 0)
        {
            return result;
        }
        
        // Rounds down for negatives too. Example: floor -5 with multiple 10 gives -10.
        return Mathf.FloorToInt((float)result / multiple) * multiple;
    }
    
    public static DateTime floor_to_time(DateTime date, int hour, int minutes = 0, int seconds = 0)
    {
        // Returns the latest moment at the given clock time that is not after date. Example: date
        // 08:00 with hour 9 gives 09:00 the previous day.
        DateTime result = new DateTime(date.Year, date.Month, date.Day, hour, minutes, seconds);
        if(date < result)
        {
            return result.Subtract(new TimeSpan(1, 0, 0, 0));
        }
        return result;
    }

    public static DateTime ceil_to_time(DateTime date, int hour, int minutes = 0, int seconds = 0)
    {
        // Returns the earliest moment at the given clock time that is not before date, moving to
        // the next day if today's time has passed.
        DateTime result = new DateTime(date.Year, date.Month, date.Day, hour, minutes, seconds);
        if(date > result)
        {
            return result.AddDays(1.0);
        }
        
        return result;
    }

    /* ------ Extended Transform Extentions ------ */

    // face a direction
    public static void face_direction(this Transform transform, Vector2 direction)
    {
        Quaternion rotation = Quaternion.identity;
        // Rotates the object so that its local +x axis points along direction.
        rotation.SetFromToRotation(Vector3.right, direction);
        transform.localRotation = rotation;
    }

    /* ------ Extended Vector2 Extentions ------ */

    public static Vector2 rotate(this Vector2 vector, float radians)
    {
        float cs = Mathf.Cos(radians);
        float sn = Mathf.Sin(radians);

        // x goes into a temporary so that y is still computed from the original x. The rotation is
        // counterclockwise by the given radians.
        float x = vector.x * cs - vector.y * sn;
        vector.y = vector.x * sn + vector.y * cs;
        vector.x = x;

        return vector;
    }
    
    // reflect vector over normal
    public static Vector2 reflect(this Vector2 vector, Vector2 surface_normal)
    {
        // Normalizing makes the result independent of the normal's length, which is needed for v −
        // 2(v·n)n to be a mirror.
        surface_normal.Normalize();
        return vector - (2.0f * Vector2.Dot(vector, surface_normal) * surface_normal);
    }
    
    // retrun the axis direction that is closer to the given vector direction
    public static Vector2 nearest_axis(this Vector2 vector)
    {
        // Ties keep the y axis. A zero vector stays zero after normalizing.
        if (Mathf.Abs(vector.x) > System.Math.Abs(vector.y))
        {
            vector.y = 0.0f;
        }
        else
        {
            vector.x = 0.0f;
        }

        return vector.normalized;
    }

}
