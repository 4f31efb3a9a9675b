using System;
using System.Collections;

namespace BelriTia
{ 
/// <summary>
/// Any pair that is not two strings returns -1 whichever way round it is passed.
/// </summary>
public class NumericComparer : IComparer
{
    public NumericComparer()
    {
    }

    public int Compare(object x, object y)
    {
        if (x is string && y is string)
        {
            return StringLogicalComparer.Compare((string)x, (string)y);
        }

        return -1;
    }
}

/// <summary>
/// Orders strings so runs of digits compare by value, e.g. "a9" before "a10".
/// </summary>
public class StringLogicalComparer
{
    public static int Compare(string s1, string s2)
    {
        //handle null
        if ((s1 == null) && (s2 == null))
        {
            return 0;
        }
        else if (s1 == null)
        {
            return -1;
        }
        else if (s2 == null)
        {
            return 1;
        }

        //handle empty strings
        if (s1.Equals(string.Empty) && s2.Equals(string.Empty))
        {
            return 0;
        }
        else if (s1.Equals(string.Empty))
        {
            return -1;
        }
        else if (s2.Equals(string.Empty))
        {
            return 1;
        }

        //find leading alpha/numeric
        bool alpha1 = char.IsLetterOrDigit(s1, 0);
        bool alpha2 = char.IsLetterOrDigit(s2, 0);

        //different alpha/numeric status
        if (alpha1 && !alpha2)
        {
            return 1;
        }
        else if (!alpha1 && alpha2)
        {
            return -1;
        }
        
        //same alpha/numeric status

        //init index to compare characters
        int i1 = 0;
        int i2 = 0;

        //init partial compare result
        int partialResult = 0;

        //numerically compare the associated string

        do
        {
            //find numeric sequence start positions in the strings that are being compared
            bool number1 = char.IsDigit(s1, i1);
            bool number2 = char.IsDigit(s2, i2);

            // One index walks each string. They drift apart after numbers of different lengths,
            // because CompareNum leaves each index on the last digit of its run.
            if (!number1 && !number2)
            {
                //neither string has a numeric sequence
                //verify alpha chars
                bool letter1= char.IsLetter(s1, i1);
                bool letter2 = char.IsLetter(s2, i2);
                // Two letters compare case-insensitively and two non-letters by character code. A
                // non-letter sorts before a letter.
                if (letter1 && letter2 || !letter1 && !letter2)
                {
                    //alpha handler
                    if (letter1 && letter2)
                    {
                        //case insensitive compare
                        partialResult = char.ToLower(s1[i1]).CompareTo(char.ToLower(s2[i2]));
                    }
                    else
                    {
                        //case sensitive compare
                        partialResult = s1[i1].CompareTo(s2[i2]);
                    }
                    if (partialResult != 0)
                    {
                        //return non-numeric result
                        return partialResult;
                    }
                }
                else
                {
                    //letter/non-letter handler
                    if (!letter1 && letter2)
                    {
                        return -1;
                    }
                    else if (letter1 && !letter2)
                    {
                        return 1;
                    }
                }
            }
            else if (number1 && number2)
            {
                //both strings contain numeric sequences
                //numerically compare both numeric sequences
                partialResult = CompareNum(s1, ref i1, s2, ref i2);
                if (partialResult != 0)
                {
                    //return numeric sequence compare result
                    return partialResult;
                }
            }
            else if (number1)
            {
                //only s1 has a numberic sequence
                return -1;
            }
            else if (number2)
            {
                //only s2 has a numeric sequence
                return 1;
            }

            //increment i1 and i2 in case there are more sequences in either string
            i1++;
            // After a number this steps past its last digit.
            i2++;

            if ((i1 >= s1.Length) && (i2 >= s2.Length))
            {
                //strings are equal
                return 0;
            }
            else if (i1 >= s1.Length)
            {
                //strings have differnt characters 
                //or s1 matches all of s2 but s2 is longer
                return -1;
            }
        }
        while (i2 < s2.Length);

        //s1 matches all of s2 but s1 is longer
        return 1;    
    }

    /// <summary>
    /// Compares by length without leading zeros, then digit by digit. Example: "007" vs "12" gives
    /// lengths 1 and 2, so -1. For equal values the longer run sorts first: "007" before "7".
    /// </summary>
    private static int CompareNum(string s1, ref int i1, string s2, ref int i2)
    {
        //i1 and i2 initially point to first digit in s1 and s2

        //scan to end of numbers
        //end will reference the next char after the number
        int end1 = i1;
        int end2 = i2;
        int nzStart1;
        int nzStart2;
        ScanNumEnd(s1, i1, out end1, out nzStart1);
        ScanNumEnd(s2, i2, out end2, out nzStart2);

        int endOfNumberPointer1 = i1;

        //i1 references the last char of the number to be compared
        i1 = end1 - 1;

        int endOfNumberPointer2 = i2;

        //i2 references the last char of the number to be compared
        i2 = end2 - 1;

        //length of the number in s1 without leading zeros
        int nzLength1 = (end1 - nzStart1);

        //length of the number in s2 without leading zeros
        int nzLength2 = (end2 - nzStart2);

        //quick and dirty numeric compare logic
        //return if length of numeric part of s1 is less than s2
        if (nzLength1 < nzLength2)
        {
            return -1;
        }
        //return if length of numeric part of s1 is greater than s2
        else if (nzLength1 > nzLength2)
        {
            return 1;
        }

        //compare by same length string of digits char by char
        int result1;
        // Equal-length digit runs order correctly as characters because '0' to '9' are
        // consecutive.
        int tempI1 = nzStart1;
        int tempI2 = nzStart2;
        while (tempI1 <= i1)
        {
            result1 = s1[tempI1].CompareTo(s2[tempI2]);
            if (result1 != 0)
            {
                return result1;
            }
            tempI1++;
            tempI2++;
        }

        //compare mismatch count of leading zeros.. (easier in this order)
        int zeroCount1;
        int zeroCount2;
        // endOfNumberPointer still holds the run start, so this is the full run length including
        // zeros.
        zeroCount1 = end1 - endOfNumberPointer1;
        zeroCount2 = end2 - endOfNumberPointer2;
        //mismatch count
        if (zeroCount1 == zeroCount2)
        {
            //same count of leading zeros
            return 0;
        }
        else if (zeroCount1 > zeroCount2)
        {
            return -1;
        }

        //s2 has more leading zeros
        return 1;
    }

    /// <summary>
    /// end is one past the last digit and nzStart skips leading zeros. An all-zero run like "000"
    /// gives length 0, so all zeros compare equal by value.
    /// </summary>
    private static void ScanNumEnd(string s, int start, out int end, out int nzStart)
    {
        nzStart = start;
        end = start;
        bool countZeros = true;
        while (char.IsDigit(s, end))
        {
            if (countZeros)
            {
                if (s[end].Equals('0'))
                {
                    nzStart++;
                }
                else
                {
                    countZeros = false;
                }
            }
            end++;
            // Stops at the string end because char.IsDigit throws for an index equal to the
            // length.
            if (end >= s.Length)
            {
                break;
            }
        }
        return;
    }
}
}
