/*
 * Appends integers and floats as text to a StringBuilder by writing digit characters straight into
 * it, with no intermediate strings. The uint overload does the core work: it counts the digits,
 * appends enough pad characters for the larger of the pad width and the digit count, then
 * overwrites the rightmost positions with the digits. The int overloads write a sign and pass the
 * magnitude down. The float overloads split the value into a whole part and a rounded fractional
 * part. The shorter overloads default to base 10 and '0' padding, and every overload returns the
 * same builder so calls can chain.
 */
using System;
using System.Text;

namespace Global
{
    public static class StringBuilderExtensions
    {
        /// <summary>
        /// Indexed by digit value, so base_val must stay between 2 and 16.
        /// </summary>
        private static readonly char[] ms_digits = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

        // Hex digits are ToString() = "X", padChar = '0', base_val = 16
        // Decimal digits are ToString() = "D", padChar = '0', base_val = 10

        public static StringBuilder Concat(this StringBuilder string_builder, uint uint_val, uint pad_amount, char pad_char, uint base_val)
        {
            // The do-while counts zero as one digit. 255 in base 16 gives len 2 and 0 gives len 1.
            uint len = 0;
            uint cur_val = uint_val;

            // Determine how many digits there are in the number.
            do
            {
                len++;
                cur_val /= base_val;
            } while (cur_val > 0);

            // Add the padding.
            string_builder.Append(pad_char, (int)Math.Max(pad_amount, len));

            // Build the string from the rightmost digit to the leftmost.
            int insert_idx = string_builder.Length;
            // The digits overwrite the pad characters from the end backwards. Concat(7, 3) appends
            // "000" and then writes '7' over the last one, giving "007". When the number is longer
            // than pad_amount, every pad character is overwritten.
            while (len > 0)
            {
                --insert_idx;
                string_builder[insert_idx] = ms_digits[uint_val % base_val];
                uint_val /= base_val;
                --len;
            }

            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, uint uint_val)
        {
            Concat(string_builder, uint_val, 0, ms_default_pad_char, 10); // D
            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, uint uint_val, uint pad_amount)
        {
            Concat(string_builder, uint_val, pad_amount, ms_default_pad_char, 10); // D
            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, uint uint_val, uint pad_amount, char pad_char)
        {
            Concat(string_builder, uint_val, pad_amount, pad_char, 10); // D
            return string_builder;
        }

        public static StringBuilder Concat(this StringBuilder string_builder, int int_val, uint pad_amount, char pad_char, uint base_val)
        {
            if (int_val < 0)
            {
                // Note: must use -1 as 0 - int_val will clamp at 0.
                string_builder.Append('-');
                // For int.MinValue, -1 - int_val is 2147483647, and adding 1 gives 2147483648,
                // which fits in a uint. The sign is written before the padding, so -5 with pad 3
                // prints "-005".
                uint uint_val = (uint)(-1 - int_val) + 1;
                Concat(string_builder, uint_val, pad_amount, pad_char, base_val);
            }
            else
            {
                Concat(string_builder, (uint)int_val, pad_amount, pad_char, base_val);
            }
            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, int int_val)
        {
            Concat(string_builder, int_val, 0, ms_default_pad_char, 10); // D
            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, int int_val, uint pad_amount)
        {
            Concat(string_builder, int_val, pad_amount, ms_default_pad_char, 10); // D
            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, int int_val, uint pad_amount, char pad_char)
        {
            Concat(string_builder, int_val, pad_amount, pad_char, 10); // D
            return string_builder;
        }

        /// <summary>
        /// These defaults are used by the shorter overloads above.
        /// </summary>
        private static readonly uint ms_default_decimal_places = 5; // F5
        private static readonly char ms_default_pad_char = '0';
        public static StringBuilder Concat(this StringBuilder string_builder, float float_val, uint decimal_places, uint pad_amount, char pad_char)
        {
            // Note: this may be incorrect for non typical numbers, ex: (0.000000000001f).PadDecimalPlaces(5) = 0.00000
            if (decimal_places == 0)
            {
                // Casting truncates toward zero, so adding or subtracting 0.5 first rounds half
                // away from zero: 2.5 becomes 3 and -2.5 becomes -3.
                int int_val = (float_val >= 0 ? (int)(float_val + 0.5f) : (int)(float_val - 0.5f));
                Concat(string_builder, int_val, pad_amount, pad_char, 10);
            }
            else
            {
                int int_part = (int)float_val;
                float remainder = System.Math.Abs(float_val - int_part);
                // The loop below counts decimal_places down to zero, so the original count is kept
                // here for padding the fraction.
                uint decimal_digits = decimal_places;
                float scale = 1.0f;
                do
                {
                    remainder *= 10.0f;
                    scale *= 10.0f;
                    --decimal_places;
                } while (decimal_places > 0);
                remainder += 0.5f;
                // Rounding can carry into the whole part. With 1.999 and 2 places, the remainder
                // becomes 99.9 + 0.5 = 100.4, which is at least 100, so it drops to 0.4 and
                // int_part becomes 2, giving "2.00".
                if (remainder >= scale)
                {
                    remainder -= scale;
                    int_part += (float_val < 0 ? -1 : 1);
                }

                // Append the whole number portion of the value.
                // Values between -1 and 0 truncate to integer 0, so the minus sign is written
                // here; e.g. -0.25 prints "-0.25000".
                if (float_val < 0 && int_part == 0)
                    string_builder.Append('-');
                // Padding applies to the whole part only. With 3.14159 and 2 places, this writes
                // "3" and the fraction becomes (uint)14.659 = 14, giving "3.14".
                Concat(string_builder, int_part, pad_amount, pad_char, 10);

                // Append the decimal portion of the value.
                string_builder.Append('.');
                // Padding the fraction to decimal_digits keeps its leading zeros: 0.05 with 2
                // places writes "05", not "5".
                Concat(string_builder, (uint)remainder, decimal_digits, '0', 10);
            }
            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, float float_val)
        {
            Concat(string_builder, float_val, ms_default_decimal_places, 0, ms_default_pad_char);
            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, float float_val, uint decimal_places)
        {
            Concat(string_builder, float_val, decimal_places, 0, ms_default_pad_char);
            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, float float_val, uint decimal_places, uint pad_amount)
        {
            Concat(string_builder, float_val, decimal_places, pad_amount, ms_default_pad_char);
            return string_builder;
        }
    }
}
