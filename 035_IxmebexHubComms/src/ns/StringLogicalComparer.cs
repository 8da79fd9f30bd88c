/*
 * Compares strings in natural order: runs of digits compare by numeric value, so "a2" sorts before
 * "a10". Letters compare ignoring case, and other characters compare by char code. Nulls sort
 * first, then empty strings, then strings whose first character is neither a letter nor a digit.
 * CompareNum and ScanNumEnd measure a digit run and its leading zeros, then move the scan index
 * past it.
 */
using System;

namespace ns {
    public class StringLogicalComparer {
        public static int Compare(string s1, string s2) {
            if(s1 == null && s2 == null)
                return 0;

            if(s1 == null)
                return -1;

            if(s2 == null)
                return 1;

            if(s1.Equals(string.Empty) && s2.Equals(string.Empty))
                return 0;

            if(s1.Equals(string.Empty))
                return -1;

            if(s2.Equals(string.Empty))
                return 1;

            bool b = char.IsLetterOrDigit(s1, 0);
            bool c = char.IsLetterOrDigit(s2, 0);

            // A string starting with a letter or digit sorts after one starting with neither.
            if(b && !c)
                return 1;

            if(!b && c)
                return -1;

            int i1 = 0;
            int i2 = 0;
            int num = 0;

            do {
                bool n1 = char.IsDigit(s1, i1);
                bool n2 = char.IsDigit(s2, i2);

                if(!n1 && !n2) {
                    bool l1 = char.IsLetter(s1, i1);
                    bool l2 = char.IsLetter(s2, i2);
                    // Two letters compare case-insensitively and two non-letters by raw char
                    // value; a non-letter sorts before a letter.
                    if((l1 && l2) || (!l1 && !l2)) {
                        if(l1 && l2)
                            num = char.ToLower(s1[i1]).CompareTo(char.ToLower(s2[i2]));
                        else
                            num = s1[i1].CompareTo(s2[i2]);

                        if(num != 0)
                            return num;
                    } else if(!l1 && l2) {
                        return -1;
                    }
                    else if(l1 && !l2) {
                        return 1;
                    }
                } else if(n1 && n2) {
                    num = CompareNum(s1, ref i1, s2, ref i2);

                    if(num != 0)
                        return num;
                } else {
                    // When one side has a digit and the other does not, the digit side sorts
                    // first.
                    if(n1) {
                        return -1;
                    }
                    if(n2) {
                        return 1;
                    }
                }
                i1++;
                i2++;

                // Strings that end together are equal, and the one that ends first sorts first,
                // e.g. "ab" before "abc".
                if(i1 >= s1.Length && i2 >= s2.Length)
                    return 0;

                if(i1 >= s1.Length)
                    return -1;
            } while(i2 < s2.Length);

            return 1;
        }

        private static int CompareNum(string s1, ref int i1, string s2, ref int i2) {
            int nzStart1 = i1;
            int nzStart2 = i2; // nz = non zero
            int end1 = i1;
            int end2 = i2;

            ScanNumEnd(s1, i1, ref end1, ref nzStart1);
            ScanNumEnd(s2, i2, ref end2, ref nzStart2);

            int start1 = i1;
            // Both indices are left on the last digit so the caller's increment moves past the
            // run.
            i1 = end1 - 1;

            int start2 = i2;
            i2 = end2 - 1;

            int nzLength1 = end1 - nzStart1;
            int nzLength2 = end2 - nzStart2;

            // More significant digits means a larger number whatever the leading zeros; e.g. "007"
            // against "12" compares 7 with 12 and returns -1.
            if(nzLength1 < nzLength2)
                return -1;

            if(nzLength1 > nzLength2)
                return 1;

            // nzLength1 == nzLength2
            for(int j = 0; nzStart1 + j <= i1; j++) {
                int cmpVal = s1[nzStart1 + j].CompareTo(s2[nzStart2 + j]);

                if(cmpVal != 0)
                    return cmpVal;
            }

            // Identical number of nonzeros, and all equal, so compare the full lengths
            int len1 = end1 - start1;
            int len2 = end2 - start2;

            // For numerically equal runs, the one with more leading zeros sorts first, so "007"
            // comes before "7".
            if(len1 == len2)
                return 0;

            if(len1 > len2)
                return -1;

            return 1;
        }

        private static void ScanNumEnd(string s, int start, ref int end, ref int nzStart) {
            nzStart = start;
            end = start;
            bool countZeros = true;

            // Stops at the first non-digit or the string's end; nzStart advances only over leading
            // zeros, so "000" has a zero-length significant part.
            while(char.IsDigit(s, end)) {
                if(countZeros && s[end].Equals('0')) {
                    nzStart++; 
                } else {
                    countZeros = false;
                }
                end++;

                if(end >= s.Length) 
                    break;
            }
            return;
        }
    }
}
