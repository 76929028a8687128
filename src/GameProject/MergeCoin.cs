/*
 * Stores a large amount as a number, normally below 1000, plus a unit letter, where each step of
 * the letter multiplies the amount by 1000, and gives arithmetic, comparison and display on it.
 * The double constructor normalizes a raw value into that form. The operators copy their operands,
 * line the units up by dividing the smaller one by 1000, work on the numbers, then carry or borrow
 * a unit and round to thousandths through GetAcc. Comparisons subtract and test the sign of the
 * result's number, and every operator works on copies so its operands are left as they were.
 */
using System;
using GameProject;
namespace GameProject
{
    public class MergeCoin
    {
        /// <summary>
        /// Amount counted in CoinUnit; after normalization it is below 1000 in size, and
        /// subtraction can make it negative.
        /// </summary>
        float CoinNum = 0;
        /// <summary>
        /// '@' is the character just before 'A' and marks the plain base unit, shown without a
        /// letter; each step on to 'A', 'B' and so on makes CoinNum worth 1000 times more.
        /// </summary>
        char CoinUnit = '@';
        /// <summary>
        /// Takes the number and unit as given, with no normalization or rounding.
        /// </summary>
        public MergeCoin(float num, char unit)
        {
            CoinNum = num;
            CoinUnit = unit;
        }
        public MergeCoin(double num)
        {
            Init(num);
        }
        /// <summary>
        /// Copies both fields; the operators rely on this so their in-place changes never reach the
        /// caller's objects.
        /// </summary>
        public MergeCoin(MergeCoin other)
        {
            CoinNum = other.CoinNum;
            CoinUnit = other.CoinUnit;
        }
        /// <summary>
        /// Starts from the field default '@' and divides by 1000 until the number is below 1000,
        /// stepping the unit once per division. Example: 1234567 becomes 1234.567 with 'A', then
        /// 1.234567 with 'B', rounded to 1.235B. Values below 1000, negatives included, keep the
        /// '@' unit.
        /// </summary>
        void Init(double num)
        {
            while (num >= 1000)
            {
                num /= 1000;
                CoinUnit++;
            }
            // Adding 0.5 before truncating rounds non-negative values half up: 2.0006 gives 2000.6
            // + 0.5 = 2001.1, truncated to 2001, so 2.001.
            int thousandths = (int)(num * 1000 + 0.5);
            CoinNum = (float)thousandths / 1000;
            // Rounding can carry 999.9997 up to 1000, which moves to the next unit.
            if (CoinNum >= 1000)
            {
                CoinNum /= 1000;
                CoinUnit++;
            }

        }
        /// <summary>
        /// Base-unit amounts are cut to whole numbers, so 12.7 with '@' gives 12; lettered amounts
        /// keep their thousandths.
        /// </summary>
        public float GetPriceNum()
        {
            if (CoinUnit < 'A')
                return (float)Math.Floor(CoinNum);
            else
                return CoinNum;
        }
        public char GetPriceUnit()
        {
            return CoinUnit;
        }
        /// <summary>
        /// A space stands in for the letter of the base unit, so the shown text carries no unit
        /// letter.
        /// </summary>
        char GetShowPriceUnit()
        {
            if (CoinUnit < 'A')
                return ' ';
            else
                return CoinUnit;
        }
        public string GetShowPrice()
        {
            return GetPriceNum().ToString() + GetShowPriceUnit();
        }
        /// <summary>
        /// Below 10 at most one decimal place is shown, so 2.5 stays "2.5" and 3 shows "3"; from 10
        /// up the fraction is dropped, so 12.7B shows "12B". Base-unit amounts arrive already
        /// floored by GetPriceNum.
        /// </summary>
        public string GetShowPriceByChest()
        {
            float num = GetPriceNum();
            if (num < 10)
                return num.ToString("0.#") + GetShowPriceUnit();
            else
                return Math.Floor(num).ToString() + GetShowPriceUnit();
        }
        /// <summary>
        /// Rounds with the same half-up rule, writes the result back into the coin passed in and
        /// also returns it, so the argument itself changes; the operators only pass copies they
        /// own.
        /// </summary>
        public static float GetAcc(MergeCoin coin)
        {
            int thousandths = (int)(coin.CoinNum * 1000 + 0.5f);
            coin.CoinNum = (float)thousandths / 1000;
            return coin.CoinNum;
        }
        /// <summary>
        /// The float goes through the double constructor first, so 1500 becomes 1.5A before the
        /// add.
        /// </summary>
        public static MergeCoin operator +(MergeCoin coin, float num)
        {
            return coin + new MergeCoin(num);
        }
        public static MergeCoin operator +(float num, MergeCoin coin)
        {
            return coin + new MergeCoin(num);
        }
        /// <summary>
        /// Example: 500A + 700A gives 1200A, which carries to 1.2B; 200A + 1.5B scales the smaller
        /// one to 0.2 and gives 1.7B.
        /// </summary>
        public static MergeCoin operator +(MergeCoin left, MergeCoin right)
        {
            MergeCoin sum = new MergeCoin(left);
            MergeCoin addend = new MergeCoin(right);
            // Units two or more steps apart differ by a factor of at least a million, so the
            // smaller amount is dropped and a copy of the larger is returned without rounding: 5C
            // + 3A gives 5C.
            if (Math.Abs(sum.CoinUnit - addend.CoinUnit) >= 2)
            {
                if (sum.CoinUnit > addend.CoinUnit)
                    return sum;
                else
                    return addend;
            }

            if (sum.CoinUnit > addend.CoinUnit)
            {
                sum.CoinNum += addend.CoinNum / 1000;
            }
            else if (sum.CoinUnit == addend.CoinUnit)
            {
                sum.CoinNum += addend.CoinNum;
            }
            else
            {
                sum.CoinNum = addend.CoinNum + sum.CoinNum / 1000;
                sum.CoinUnit = addend.CoinUnit;
            }
            // With both numbers below 1000 the sum stays below 2000, so one carry is enough.
            if (sum.CoinNum >= 1000)
            {
                sum.CoinNum /= 1000;
                sum.CoinUnit += (char)1;
            }
            sum.CoinNum = GetAcc(sum);

            return sum;
        }
        /// <summary>
        /// Mirrors + and then borrows one unit down when a lettered result falls below 1 in size:
        /// 1.2B - 900A gives 0.3B, then 300A. The base unit '@' never borrows, and at most one
        /// borrow is done.
        /// </summary>
        public static MergeCoin operator -(MergeCoin left, MergeCoin right)
        {

            MergeCoin difference = new MergeCoin(left);
            MergeCoin subtrahend = new MergeCoin(right);
            // When the subtrahend's unit is two or more steps larger, the result is just its
            // negated number in its unit: 3A - 5C gives -5C.
            if (Math.Abs(difference.CoinUnit - subtrahend.CoinUnit) >= 2)
            {
                if (difference.CoinUnit > subtrahend.CoinUnit)
                    return difference;
                else
                    return new MergeCoin(-subtrahend.CoinNum, subtrahend.CoinUnit);//结果界于－1000~1000
            }

            if (difference.CoinUnit > subtrahend.CoinUnit)
            {
                difference.CoinNum -= subtrahend.CoinNum / 1000;
            }
            else if (difference.CoinUnit == subtrahend.CoinUnit)
            {
                difference.CoinNum -= subtrahend.CoinNum;
            }
            else
            {
                // Example: 500A - 1.2B gives 0.5 - 1.2 = -0.7B, which the borrow below turns into
                // -700A.
                difference.CoinNum = difference.CoinNum / 1000 - subtrahend.CoinNum;//界于－1000~1000
                difference.CoinUnit = subtrahend.CoinUnit;
            }
            if (difference.CoinUnit >= 'A' && (Math.Abs(difference.CoinNum) < 1))
            {
                difference.CoinNum *= 1000;
                difference.CoinUnit--;
            }
            difference.CoinNum = GetAcc(difference);
            return difference;
        }
        public static MergeCoin operator -(MergeCoin coin, float num)
        {
            return coin - new MergeCoin(num);
        }
        public static MergeCoin operator -(float num, MergeCoin coin)
        {
            return new MergeCoin(num) - coin;
        }
        /// <summary>
        /// The difference keeps or takes the larger unit, so the sign of its number settles the
        /// order across units: 2B &gt; 999A because 2 - 0.999 = 1.001B.
        /// </summary>
        public static bool operator >(MergeCoin left, MergeCoin right)
        {
            MergeCoin diff = left - right;
            if (diff.CoinNum > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// The float side goes through the double constructor, so it is rounded to thousandths
        /// before the compare.
        /// </summary>
        public static bool operator >(float num, MergeCoin coin)
        {
            return new MergeCoin(num) > coin;
        }
        public static bool operator >(MergeCoin coin, float num)
        {
            return coin > new MergeCoin(num);
        }
        public static bool operator >=(MergeCoin left, MergeCoin right)
        {
            MergeCoin diff = left - right;
            if (diff.CoinNum >= 0)
                return true;
            else
                return false;
        }
        public static bool operator >=(float num, MergeCoin coin)
        {
            return new MergeCoin(num) >= coin;
        }
        public static bool operator >=(MergeCoin coin, float num)
        {
            return coin >= new MergeCoin(num);
        }
        public static bool operator <(MergeCoin left, MergeCoin right)
        {
            MergeCoin diff = left - right;
            if (diff.CoinNum < 0)
                return true;
            else
                return false;
        }
        public static bool operator <(float num, MergeCoin coin)
        {
            return new MergeCoin(num) < coin;
        }
        public static bool operator <(MergeCoin coin, float num)
        {
            return coin < new MergeCoin(num);
        }
        public static bool operator <=(MergeCoin left, MergeCoin right)
        {
            MergeCoin diff = left - right;
            if (diff.CoinNum <= 0)
                return true;
            else
                return false;
        }
        public static bool operator <=(float num, MergeCoin coin)
        {
            return new MergeCoin(num) <= coin;
        }
        public static bool operator <=(MergeCoin coin, float num)
        {
            return coin <= new MergeCoin(num);
        }
        /// <summary>
        /// Scales the number and carries up as many units as needed: 800A × 5 = 4000A becomes 4B.
        /// Factors below 1 never move to a smaller unit, so 2A × 0.1 stays 0.2A.
        /// </summary>
        public static MergeCoin operator *(MergeCoin coin, float num)
        {
            MergeCoin result = new MergeCoin(coin);
            result.CoinNum *= num;
            while (result.CoinNum >= 1000)
            {
                result.CoinNum /= 1000;
                result.CoinUnit++;
            }
            result.CoinNum = GetAcc(result);
            return result;
        }
        /// <summary>
        /// Same steps as the other order, so the factor may stand on either side.
        /// </summary>
        public static MergeCoin operator *(float num, MergeCoin coin)
        {
            MergeCoin result = new MergeCoin(coin);
            result.CoinNum *= num;
            while (result.CoinNum >= 1000)
            {
                result.CoinNum /= 1000;
                result.CoinUnit++;
            }
            result.CoinNum = GetAcc(result);
            return result;
        }
    }
}
