/*
 * Turns user-entered numbers and small arithmetic formulas into doubles, in metric form or with
 * foot (') and inch (") marks. FormulaResultFromString tries a plain culture parse first and
 * otherwise hands the text to GetFormulaResult. GetFormulaResult resolves innermost parentheses
 * one at a time through ConvertFormulaPartToNumber and pastes each result back as text.
 * ConvertFormulaPartToNumber splits the text into tokens on operators and reduces them by
 * precedence. ConvertStringToNumber parses each operand after SimplifiedConvertDecimal turns
 * commas into dots, so both marks work as decimal separators. Rejected input returns 0 with
 * isInvalid left true.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MelriZa.Utils
{
    public static class NumbersConverter
    {
        /// <summary>
        /// Characters accepted in a plain number: signs, digits and both decimal marks.
        /// </summary>
        private static readonly List<char> numericalChars = new List<char> { '+', '-', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '.', ',' };

        /// <summary>
        /// Metric formulas add spaces, the four operators and parentheses to the number characters.
        /// </summary>
        private static readonly List<char> simpleMetricFormulaChars = new List<char>
        {
            ' ', '+', '-', '*', '/', '(', ')',
            '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '.', ','
        };

        /// <summary>
        /// The imperial set further adds the inch mark (") and the foot mark (').
        /// </summary>
        private static readonly List<char> simpleImperialFormulaChars = new List<char>
        {
            '\"', '\'', ' ', '+', '-', '*', '/', '(', ')',
            '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '.', ','
        };

        private static readonly List<char> operatorsChars = new List<char>
        {
            '+', '-', '*', '/'
        };

        /// <summary>
        /// 'a' and 'd' are internal operators written by the feet-and-inch rewriting; no input set
        /// accepts them.
        /// </summary>
        private static readonly List<char> imperialOperatorsChars = new List<char>
        {
            '+', '-', '*', '/', 'a', 'd'
        };

        private static readonly List<char> numbersChars = new List<char>
        {
            '0', '1', '2', '3', '4', '5', '6', '7', '8', '9'
        };

        /// <summary>
        /// Empty text returns true because All holds when there are no characters, and signs or
        /// marks anywhere are accepted, so "1-2" also returns true.
        /// </summary>
        public static bool IsEntirelyANumber(this string value)
        {
            if (value == null) return false;

            return value.All(c => numericalChars.Contains(c));
        }

        /// <summary>
        /// Keeps only number characters and joins them, so "12,5 m" becomes "12.5" and gives 12.5
        /// with isInvalid false. A null value throws from Where.
        /// </summary>
        public static double DoubleFromString(this string value, out bool isInvalid)
        {
            isInvalid = true;

            List<char> numericalValue = value.Where(c => numericalChars.Any(v => v == c)).ToList();
            if (numericalValue == null || numericalValue.Count <= 0) return 0;
            // The first original character must be a number character, so "m 12" returns 0; a
            // character dropped later, like the space in "1 2", just joins the digits into 12.
            if (!numericalChars.Contains(value.FirstOrDefault())) return 0;
            
            string supportString = "";
            foreach (char c in numericalValue)
            {
                supportString += c.ToString();
            }

            return ConvertStringToNumber(SimplifiedConvertDecimal(supportString), out isInvalid);
        }

        /// <summary>
        /// Plain numbers in the current culture return at once; null, blank text and text with
        /// characters outside both formula sets return 0 with isInvalid true.
        /// </summary>
        public static double FormulaResultFromString(this string textValue, out bool isInvalid)
        {
            isInvalid = true;

            // This parse uses the current culture without group separators, so a comma or dot
            // that the culture does not take as its decimal separator falls to the formula path,
            // which turns comma into dot.
            if (double.TryParse(textValue, NumberStyles.Float, CultureInfo.CurrentCulture, out double result))
            {
                isInvalid = false;
                return result;
            }
            else if(string.IsNullOrEmpty(textValue) || string.IsNullOrWhiteSpace(textValue))
            {
                return 0;
            }
            else if (textValue.All(c => simpleMetricFormulaChars.Contains(c)))
            {
                return GetFormulaResult(textValue, true, out isInvalid);
            }
            else if (textValue.All(c => simpleImperialFormulaChars.Contains(c)))
            {
                return GetFormulaResult(textValue, false, out isInvalid);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Metric text loses all spaces. Imperial text keeps them because
        /// ConvertFormulaPartToNumber uses a space to separate feet, whole inches and fractions. An
        /// odd count of parentheses returns 0 with isInvalid true. Pairing order is not checked
        /// here, so ")(" passes the count and the loop below replaces the text with "0".
        /// </summary>
        public static double GetFormulaResult(this string textValue, bool isMetric, out bool isInvalid)
        {
            isInvalid = true;
            string editedTextResult = "";
            if (isMetric)
            {
                textValue = textValue.Replace(" ", "");
            }

            editedTextResult = textValue;

            List<int> parenthesisIndexes = new List<int>();

            for (int i = 0; i < editedTextResult.Length; i++)
            {
                if (editedTextResult[i] == '(' || editedTextResult[i] == ')')
                {
                    parenthesisIndexes.Add(i);
                }
            }

            if (parenthesisIndexes.Count > 0)
            {
                if (parenthesisIndexes.Count % 2 != 0) return 0;
            }

            if (parenthesisIndexes.Count > 1)
            {
                // Digits of the input; text without any digit gives 0.
                List<char> numberSupportCharsPerLevel = editedTextResult.Where(c => numbersChars.Contains(c)).ToList();
                if (numberSupportCharsPerLevel == null || numberSupportCharsPerLevel?.Count <= 0) return 0;

                // Each pass resolves one innermost group. The first neighbouring pair of positions
                // that opens and then closes has no parenthesis inside, so its content is a plain
                // formula part. Positions are rescanned after every replacement because the pasted
                // result changes the length.
                do
                {
                    bool hasResolvedAParenthesis = false;

                    for (int i = 0; i < parenthesisIndexes.Count - 1; i++)
                    {
                        int numIndex = parenthesisIndexes[i];
                        int numIndex2 = parenthesisIndexes[i + 1];

                        if (editedTextResult[numIndex] == '(' && editedTextResult[numIndex2] == ')')
                        {
                            string textToCalculate = editedTextResult.Substring((numIndex + 1), (numIndex2 - numIndex - 1));
                            // The group result goes back as current-culture text; a comma decimal
                            // mark in it is turned back into a dot when the text is parsed again.
                            textToCalculate = ConvertFormulaPartToNumber(textToCalculate, isMetric, out isInvalid).ToString();

                            editedTextResult = editedTextResult.Remove(numIndex, numIndex2 - numIndex + 1);
                            editedTextResult = editedTextResult.Insert(numIndex, textToCalculate);

                            if (!isMetric)
                            {
                                while (numIndex - 1 >= 0 && editedTextResult[numIndex - 1] == ' ')
                                {
                                    editedTextResult.Remove(numIndex - 1, 1);

                                    numIndex--;
                                }
                            }

                            // A digit right before the pasted result means implicit
                            // multiplication: "2(1+2)" becomes "23" and then "2*3", which
                            // evaluates to 6.
                            if (numIndex - 1 >= 0 && numbersChars.Contains(editedTextResult[numIndex - 1]))
                            {
                                editedTextResult = editedTextResult.Insert(numIndex, "*");
                            }

                            hasResolvedAParenthesis = true;
                            break;
                        }
                    }

                    parenthesisIndexes.Clear();

                    if (hasResolvedAParenthesis)
                    {
                        for (int i = 0; i < editedTextResult.Length; i++)
                        {
                            if (editedTextResult[i] == '(' || editedTextResult[i] == ')')
                            {
                                parenthesisIndexes.Add(i);
                            }
                        }
                    }
                    else
                    {
                        // Parentheses remain but none pair up as open then close, so the whole
                        // text becomes "0".
                        editedTextResult = "0";
                        break;
                    }
                } while (parenthesisIndexes?.Count > 1);
            }

            // Evaluates the text left after all groups, or the original text when it had no
            // parentheses; isInvalid comes from this last evaluation.
            return ConvertFormulaPartToNumber(editedTextResult, isMetric, out isInvalid);
        }

        /// <summary>
        /// Splits on dots and parses each segment. Unparseable segments become 0 because TryParse
        /// sets its output to 0 on failure, so "1.2.3" gives [1, 2, 3] and "1..x" gives [1, 0, 0].
        /// A null string throws.
        /// </summary>
        public static List<int> GetIntsFromAppVersionString(string appVersionString)
        {
            List<int> intPartsResult = new List<int>();
            while (appVersionString.Contains('.'))
            {
                int separatorPosition = appVersionString.IndexOf('.');
                int.TryParse(appVersionString.Substring(0, separatorPosition), out int intResult);
                intPartsResult.Add(intResult);
                appVersionString = appVersionString.Substring(separatorPosition + 1);
            }

            int.TryParse(appVersionString, out int intLastResult);
            intPartsResult.Add(intLastResult);

            return intPartsResult;
        }

        /// <summary>
        /// The window is inclusive, so 0.1 + 0.2 equals 0.3 with the default 1e-10 tolerance; a NaN
        /// on either side gives false.
        /// </summary>
        public static bool IsValueEqual(this double value, double otherValue, double tolerance = .0000000001)
        {
            return value >= otherValue - tolerance && value <= otherValue + tolerance;
        }

        /// <summary>
        /// For feet-and-inch input, rewrites the text into the internal operators "a" (add) and "d"
        /// (divide) plus "d12" for inch-to-foot conversion, then evaluates d, a, then * and / left
        /// to right, then + and - left to right.
        /// </summary>
        private static double ConvertFormulaPartToNumber(string formulaPart, bool isMetric, out bool isInvalid)
        {
            double result = 0;
            isInvalid = true;

            // The rewriting first swaps single characters in place, which keeps every recorded
            // position valid; inserts that change the length come last.
            if (!isMetric)
            {
                // Positions of foot marks, inch marks and the four operators, in text order; the
                // passes below compare neighbouring entries to find feet-and-inch patterns.
                List<int> indexOfZeroChars = new List<int>();
                bool hasApostrophe = false;

                for (int i = 0; i < formulaPart.Length; i++)
                {
                    if (formulaPart[i] == '\'')
                    {
                        hasApostrophe = true;
                        indexOfZeroChars.Add(i);
                    }
                    else if (formulaPart[i] == '+' || formulaPart[i] == '-' || formulaPart[i] == '*' || formulaPart[i] == '/' || formulaPart[i] == '\"')
                    {
                        indexOfZeroChars.Add(i);
                    }
                }

                List<int> indexOfSlashChars = new List<int>();
                List<int> indexOfFirstChars = new List<int>();
                List<int> indexOfLastChars = new List<int>();
                List<int> indexOfZeroSpaces = new List<int>();

                int previousIndex = -1;

                for (int i = 0; i < indexOfZeroChars.Count; i++)
                {
                    // Inch-only text: for each inch mark, the scan runs left back to the previous
                    // inch mark. A slash met before the first space becomes d, and the position
                    // just after the next digit to the left becomes a. For "5 1/2\"" this gives
                    // "5a1d2", which reduces to 5.5.
                    if (!hasApostrophe)
                    {
                        if (formulaPart[indexOfZeroChars[i]] == '\"')
                        {
                            bool slashFound = false;
                            for (int j = indexOfZeroChars[i] - 1; j > previousIndex; j--)
                            {
                                if (slashFound && formulaPart[j] != ' ' && numbersChars.Contains(formulaPart[j])) 
                                {
                                    indexOfFirstChars.Add(j + 1);
                                    break; 
                                }
                                else if (!slashFound && formulaPart[j] == ' ') slashFound = true;
                                else if (!slashFound && formulaPart[j] == '/')
                                {
                                    indexOfSlashChars.Add(j);
                                }
                            }
                            previousIndex = indexOfZeroChars[i];
                        }
                    }
                    else
                    {
                        // Feet followed directly by inches: the foot mark becomes a and the inch
                        // mark a placeholder later expanded to d12, so "5' 6\"" becomes "5a6d12"
                        // and evaluates to 5.5 feet.
                        if (formulaPart[indexOfZeroChars[i]] == '\'' && i + 1 < indexOfZeroChars.Count && formulaPart[indexOfZeroChars[i + 1]] == '\"')
                        {
                            indexOfFirstChars.Add(indexOfZeroChars[i]);
                            indexOfLastChars.Add(indexOfZeroChars[i + 1]);

                            int indexToFirstBlank = -1;
                            bool canFind = false;
                            // Records the last space after the first digit between the marks; such
                            // a space separates whole inches from a fraction and later receives
                            // "d12a".
                            for (int j = indexOfZeroChars[i] + 1; j < indexOfZeroChars[i + 1]; j++)
                            {
                                if (canFind && formulaPart[j] == ' ')
                                {
                                    indexToFirstBlank = j;
                                }
                                else if (!canFind && numbersChars.Contains(formulaPart[j]))
                                {
                                    canFind = true;
                                }
                            }

                            if (indexToFirstBlank != -1) indexOfZeroSpaces.Add(indexToFirstBlank);
                        }
                        else if (formulaPart[indexOfZeroChars[i]] == '\'' && 
                                 i + 1 < indexOfZeroChars.Count && formulaPart[indexOfZeroChars[i + 1]] == '/' && 
                                 i + 2 < indexOfZeroChars.Count && formulaPart[indexOfZeroChars[i + 2]] == '\"' && 
                                 indexOfZeroChars[i + 1] != indexOfZeroChars[i] + 1)
                        {
                            // Feet, then inches with a fraction, where the slash is not right
                            // after the foot mark, so the slash also becomes d. Tracing "5' 6
                            // 1/2\"" gives "5a6d12a1d2d12", which reduces to 5 + 0.5 + 0.041666… =
                            // 5.541666… feet.
                            indexOfFirstChars.Add(indexOfZeroChars[i]);
                            indexOfSlashChars.Add(indexOfZeroChars[i + 1]);
                            indexOfLastChars.Add(indexOfZeroChars[i + 2]);

                            int indexToFirstBlank = -1;
                            bool canFind = false;
                            for (int j = indexOfZeroChars[i] + 1; j < indexOfZeroChars[i + 2]; j++)
                            {
                                if (canFind && formulaPart[j] == ' ')
                                {
                                    indexToFirstBlank = j;
                                }
                                else if (!canFind && numbersChars.Contains(formulaPart[j]))
                                {
                                    canFind = true;
                                }
                            }

                            if (indexToFirstBlank != -1) indexOfZeroSpaces.Add(indexToFirstBlank);
                        }
                    }
                }

                if (indexOfSlashChars.Count > 0)
                {
                    foreach (int slashIndex in indexOfSlashChars)
                    {
                        formulaPart = formulaPart.Remove(slashIndex, 1);
                        formulaPart = formulaPart.Insert(slashIndex, "d");
                    }
                }
                if (indexOfLastChars.Count > 0)
                {
                    foreach (int lastIndex in indexOfLastChars)
                    {
                        formulaPart = formulaPart.Remove(lastIndex, 1);
                        // t holds the place of d12 so that positions still to be used do not
                        // shift.
                        formulaPart = formulaPart.Insert(lastIndex, "t");
                    }
                }
                if (indexOfFirstChars.Count > 0)
                {
                    foreach (int firstIndex in indexOfFirstChars)
                    {
                        formulaPart = formulaPart.Remove(firstIndex, 1);
                        formulaPart = formulaPart.Insert(firstIndex, "a");
                    }
                }
                if (indexOfZeroSpaces.Count > 0)
                {
                    // Runs from the last position back so each four-character insert leaves
                    // earlier positions untouched. Enumerable.Reverse is named explicitly because
                    // List.Reverse reverses in place and returns nothing.
                    foreach (int spaceIndex in Enumerable.Reverse(indexOfZeroSpaces))
                    {
                        formulaPart = formulaPart.Remove(spaceIndex, 1);
                        formulaPart = formulaPart.Insert(spaceIndex, "d12a");
                    }
                }

                // Marks and spaces are removed only after every positional rewrite is done.
                formulaPart = formulaPart.Replace("t", "d12");
                formulaPart = formulaPart.Replace("\"", "");
                formulaPart = formulaPart.Replace("'", "");
                formulaPart = formulaPart.Replace(" ", "");
            }

            List<char> charSignList = null;

            if (!isMetric)
            {
                // Operator characters in text order; their count drives the split into tokens
                // below.
                charSignList = formulaPart.Where(c => imperialOperatorsChars.Contains(c)).ToList();
            }
            else
            {
                charSignList = formulaPart.Where(c => operatorsChars.Contains(c)).ToList();
            }

            List<string> formulaPartSplitWithoutSigns = new List<string>();
            if (charSignList?.Count > 0)
            {
                // Splits the text into alternating operand and operator tokens. Each listed
                // operator is the first one left in the remaining text, so the part before its
                // first occurrence is the operand. A leading operator gets the operand "0", so
                // "-3+2" becomes [0, -, 3, +, 2].
                for (int i = 0; i < charSignList.Count; i++)
                {
                    var supportNum = "";

                    if (i == 0 && charSignList[i] == formulaPart.FirstOrDefault())
                    {
                        supportNum = "0";
                        formulaPart = formulaPart.Remove(0, 1);
                    }
                    else
                    {
                        supportNum = formulaPart.Split(charSignList[i]).FirstOrDefault();
                        formulaPart = formulaPart.Remove(0, supportNum.Length + 1);
                    }

                    formulaPartSplitWithoutSigns.Add(supportNum);
                    formulaPartSplitWithoutSigns.Add(charSignList[i].ToString());

                    if (i == charSignList.Count - 1)
                    {
                        string lastPart;
                        // A trailing operator gets "0" as its right operand, so "3+" gives 3.
                        if (charSignList[i] == formulaPart.LastOrDefault())
                        {
                            lastPart = "0";
                        }
                        else
                        {
                            lastPart = formulaPart.Split(charSignList[i]).LastOrDefault();
                        }

                        formulaPartSplitWithoutSigns.Add(lastPart);
                    }
                }

                // An empty operand before "-" means the minus is the sign of the next number,
                // as in "2*-2" after a negative group was resolved.
                for (int k = formulaPartSplitWithoutSigns.Count - 3; k > 0; k -= 2)
                {
                    // Walks from the right in steps of two so removals do not shift the pairs
                    // still to check. Index 0 is skipped because a leading minus already received
                    // the operand "0". For [2, *, "", -, 3] this yields [2, *, -3].
                    if (formulaPartSplitWithoutSigns[k] == "" && formulaPartSplitWithoutSigns[k + 1] == "-" && formulaPartSplitWithoutSigns[k + 2] != "")
                    {
                        formulaPartSplitWithoutSigns[k + 2] = "-" + formulaPartSplitWithoutSigns[k + 2];
                        formulaPartSplitWithoutSigns.RemoveRange(k, 2);
                    }
                }

                if (formulaPartSplitWithoutSigns.Count > 0)
                {
                    // Precedence goes d, a, then * and / from left to right, then + and - from
                    // left to right.
                    if (!isMetric)
                    {
                        // Tokens are matched as whole strings, so a negative operand such as "-3"
                        // is never taken for the minus operator. Each reduction replaces operand,
                        // operator, operand with the result text; for [6, d, 12] that is [0.5].
                        while (formulaPartSplitWithoutSigns.FirstOrDefault(s => s == "d") != null)
                        {
                            int firstIndex = formulaPartSplitWithoutSigns.IndexOf(formulaPartSplitWithoutSigns.FirstOrDefault(s => s == "d"));

                            double firstFigureNum = ConvertStringToNumber(formulaPartSplitWithoutSigns[firstIndex - 1], out isInvalid);
                            double secondFigureNum = ConvertStringToNumber(formulaPartSplitWithoutSigns[firstIndex + 1], out isInvalid);
                            result = firstFigureNum / secondFigureNum;

                            string resultString = result.ToString();
                            formulaPartSplitWithoutSigns.RemoveAt(firstIndex);
                            formulaPartSplitWithoutSigns.Insert(firstIndex, resultString);
                            formulaPartSplitWithoutSigns.RemoveAt(firstIndex + 1);
                            formulaPartSplitWithoutSigns.RemoveAt(firstIndex - 1);
                        }

                        while (formulaPartSplitWithoutSigns.FirstOrDefault(s => s == "a") != null)
                        {
                            int firstIndex = formulaPartSplitWithoutSigns.IndexOf(formulaPartSplitWithoutSigns.FirstOrDefault(s => s == "a"));

                            double firstFigureNum = ConvertStringToNumber(formulaPartSplitWithoutSigns[firstIndex - 1], out isInvalid);
                            double secondFigureNum = ConvertStringToNumber(formulaPartSplitWithoutSigns[firstIndex + 1], out isInvalid);
                            result = firstFigureNum + secondFigureNum;

                            string resultString = result.ToString();
                            formulaPartSplitWithoutSigns.RemoveAt(firstIndex);
                            formulaPartSplitWithoutSigns.Insert(firstIndex, resultString);
                            formulaPartSplitWithoutSigns.RemoveAt(firstIndex + 1);
                            formulaPartSplitWithoutSigns.RemoveAt(firstIndex - 1);
                        }
                    }

                    // For "2+3*4" this turns [2, +, 3, *, 4] into [2, +, 12] before the additive
                    // pass gives 14.
                    while (formulaPartSplitWithoutSigns.FirstOrDefault(s => s == "*" || s == "/") != null)
                    {
                        int firstIndex = formulaPartSplitWithoutSigns.IndexOf(formulaPartSplitWithoutSigns.FirstOrDefault(s => s == "*" || s == "/"));

                        double firstFigureNum = ConvertStringToNumber(formulaPartSplitWithoutSigns[firstIndex - 1], out isInvalid);
                        double secondFigureNum = ConvertStringToNumber(formulaPartSplitWithoutSigns[firstIndex + 1], out isInvalid);
                        result = formulaPartSplitWithoutSigns[firstIndex] == "*" ? firstFigureNum * secondFigureNum : firstFigureNum / secondFigureNum;

                        // Results go back as current-culture text and are parsed again by
                        // ConvertStringToNumber, which accepts a comma decimal mark.
                        string resultString = result.ToString();
                        formulaPartSplitWithoutSigns.RemoveAt(firstIndex);
                        formulaPartSplitWithoutSigns.Insert(firstIndex, resultString);
                        formulaPartSplitWithoutSigns.RemoveAt(firstIndex + 1);
                        formulaPartSplitWithoutSigns.RemoveAt(firstIndex - 1);
                    }

                    while (formulaPartSplitWithoutSigns.FirstOrDefault(s => s == "/") != null)
                    {
                        int firstIndex = formulaPartSplitWithoutSigns.IndexOf(formulaPartSplitWithoutSigns.FirstOrDefault(s => s == "/"));

                        double firstFigureNum = ConvertStringToNumber(formulaPartSplitWithoutSigns[firstIndex - 1], out isInvalid);
                        double secondFigureNum = ConvertStringToNumber(formulaPartSplitWithoutSigns[firstIndex + 1], out isInvalid);
                        result = firstFigureNum / secondFigureNum;

                        string resultString = result.ToString();
                        formulaPartSplitWithoutSigns.RemoveAt(firstIndex);
                        formulaPartSplitWithoutSigns.Insert(firstIndex, resultString);
                        formulaPartSplitWithoutSigns.RemoveAt(firstIndex + 1);
                        formulaPartSplitWithoutSigns.RemoveAt(firstIndex - 1);
                    }

                    while (formulaPartSplitWithoutSigns.FirstOrDefault(s => s == "+" || s == "-") != null)
                    {
                        int firstIndex = formulaPartSplitWithoutSigns.IndexOf(formulaPartSplitWithoutSigns.FirstOrDefault(s => s == "+" || s == "-"));

                        double firstFigureNum = ConvertStringToNumber(formulaPartSplitWithoutSigns[firstIndex - 1], out isInvalid);
                        double secondFigureNum = ConvertStringToNumber(formulaPartSplitWithoutSigns[firstIndex + 1], out isInvalid);
                        result = formulaPartSplitWithoutSigns[firstIndex] == "+" ? firstFigureNum + secondFigureNum : firstFigureNum - secondFigureNum;

                        string resultString = result.ToString();
                        formulaPartSplitWithoutSigns.RemoveAt(firstIndex);
                        formulaPartSplitWithoutSigns.Insert(firstIndex, resultString);
                        formulaPartSplitWithoutSigns.RemoveAt(firstIndex + 1);
                        formulaPartSplitWithoutSigns.RemoveAt(firstIndex - 1);
                    }
                    while (formulaPartSplitWithoutSigns.FirstOrDefault(s => s == "-") != null)
                    {
                        int firstIndex = formulaPartSplitWithoutSigns.IndexOf(formulaPartSplitWithoutSigns.FirstOrDefault(s => s == "-"));

                        double firstFigureNum = ConvertStringToNumber(formulaPartSplitWithoutSigns[firstIndex - 1], out isInvalid);
                        double secondFigureNum = ConvertStringToNumber(formulaPartSplitWithoutSigns[firstIndex + 1], out isInvalid);
                        result = firstFigureNum - secondFigureNum;

                        string resultString = result.ToString();
                        formulaPartSplitWithoutSigns.RemoveAt(firstIndex);
                        formulaPartSplitWithoutSigns.Insert(firstIndex, resultString);
                        formulaPartSplitWithoutSigns.RemoveAt(firstIndex + 1);
                        formulaPartSplitWithoutSigns.RemoveAt(firstIndex - 1);
                    }

                    // isInvalid ends as the outcome of parsing this last token.
                    if (formulaPartSplitWithoutSigns.Count == 1)
                    {
                        result = ConvertStringToNumber(formulaPartSplitWithoutSigns.FirstOrDefault(), out isInvalid);
                    }
                }
            }
            else
            {
                // Without operators the text is a single number.
                result = ConvertStringToNumber(formulaPart, out isInvalid);
            }

            return result;
        }

        /// <summary>
        /// Parses with the invariant culture after commas become dots, so "1,5" and "1.5" both give
        /// 1.5; a failed parse returns 0 with isInvalid true.
        /// </summary>
        private static double ConvertStringToNumber(string textValue, out bool isInvalid)
        {
            isInvalid = true;

            if (double.TryParse(SimplifiedConvertDecimal(textValue), NumberStyles.Number, CultureInfo.InvariantCulture, out double result))
            {
                isInvalid = false;
                return result;
            }

            return 0;
        }

        /// <summary>
        /// Only commas are changed, so a text with both marks, such as "1,234.5", becomes "1.234.5"
        /// and fails to parse.
        /// </summary>
        private static string SimplifiedConvertDecimal(string textValue)
        {
            if (textValue.Contains(','))
            {
                textValue = textValue.Replace(',', '.');
            }

            return textValue;
        }
    }
}
