using System;
using GameProject;
namespace GameProject
{
    /// <summary>
    /// A number stored as a mantissa CoinNum and a unit letter CoinUnit, where each step of the
    /// unit multiplies by 1000. Units below 'A' count as plain numbers; from 'A' up the letter is
    /// shown after the number.
    /// </summary>
    public class MergeCoin
    {
        float CoinNum = 0;
        /// <summary>
        /// '@' is the character just before 'A', so a fresh value starts with no unit letter.
        /// </summary>
        char CoinUnit = '@';
        public MergeCoin(float num, char unit)
        {
            CoinNum = num;
            CoinUnit = unit;
        }
        public MergeCoin(double num)
        {
            Init(num);
        }
        public MergeCoin(MergeCoin tmp)
        {
            CoinNum = tmp.CoinNum;
            CoinUnit = tmp.CoinUnit;
        }
        /// <summary>
        /// Scales the value down by 1000 per unit step until it is below 1000, then rounds to three
        /// decimals. For example, 2,500,000 becomes 2.5 with unit 'B'. A negative input is never
        /// scaled.
        /// </summary>
        void Init(double num)
        {
            while (num >= 1000)
            {
                num /= 1000;
                CoinUnit++;
            }
            // The half-up rounding only works for positive values, and it overflows int once num
            // goes past about 2.1 million. Past that point the loop above has already brought num
            // below 1000.
            int tmpNum = (int)(num * 1000 + 0.5);
            CoinNum = (float)tmpNum / 1000;
            // Rounding can carry 999.9997 up to 1000, which moves to the next unit.
            if (CoinNum >= 1000)
            {
                CoinNum /= 1000;
                CoinUnit++;
            }

        }
        public float GetPriceNum()
        {
            // With no unit letter the value is a whole amount, so the fraction is dropped for
            // display.
            if (CoinUnit < 'A')
                return (float)Math.Floor(CoinNum);
            else
                return CoinNum;
        }
        public char GetPriceUnit()
        {
            return CoinUnit;
        }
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
        /// Amounts under 10 keep one decimal and larger amounts are cut to whole numbers. For
        /// example, 3.25B shows as "3.2B" and 12.7B shows as "12B".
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
        /// This also writes the rounded value back into the coin that is passed in. Callers hand it
        /// only working copies.
        /// </summary>
        public static float GetAcc(MergeCoin tmpCoin)
        {
            int tmpNum = (int)(tmpCoin.CoinNum * 1000 + 0.5f);
            tmpCoin.CoinNum = (float)tmpNum / 1000;
            return tmpCoin.CoinNum;
        }
        public static MergeCoin operator +(MergeCoin tmp1, float tmp2)
        {
            return tmp1 + new MergeCoin(tmp2);
        }
        public static MergeCoin operator +(float tmp2, MergeCoin tmp1)
        {
            return tmp1 + new MergeCoin(tmp2);
        }
        /// <summary>
        /// Both operands are copied first so that the caller's objects are never changed.
        /// </summary>
        public static MergeCoin operator +(MergeCoin tmp1in, MergeCoin tmp2in)
        {
            MergeCoin tmp1 = new MergeCoin(tmp1in);
            MergeCoin tmp2 = new MergeCoin(tmp2in);
            // Two or more unit steps apart means the smaller side is under a millionth of the
            // larger one, so only the larger value is kept.
            if (Math.Abs(tmp1.CoinUnit - tmp2.CoinUnit) >= 2)
            {
                if (tmp1.CoinUnit > tmp2.CoinUnit)
                    return tmp1;
                else
                    return tmp2;
            }

            if (tmp1.CoinUnit > tmp2.CoinUnit)
            {
                tmp1.CoinNum += tmp2.CoinNum / 1000;
            }
            else if (tmp1.CoinUnit == tmp2.CoinUnit)
            {
                tmp1.CoinNum += tmp2.CoinNum;
            }
            else
            {
                tmp1.CoinNum = tmp2.CoinNum + tmp1.CoinNum / 1000;
                tmp1.CoinUnit = tmp2.CoinUnit;
            }
            // Two values below 1000 of the same unit add up to less than 2000, so one carry step
            // is enough.
            if (tmp1.CoinNum >= 1000)
            {
                tmp1.CoinNum /= 1000;
                tmp1.CoinUnit += (char)1;
            }
            tmp1.CoinNum = GetAcc(tmp1);

            return tmp1;
        }
        public static MergeCoin operator -(MergeCoin tmp1in, MergeCoin tmp2in)
        {

            MergeCoin tmp1 = new MergeCoin(tmp1in);
            MergeCoin tmp2 = new MergeCoin(tmp2in);
            // When the units are two or more steps apart, the smaller side is dropped. Here 1 - 5B
            // gives -5B.
            if (Math.Abs(tmp1.CoinUnit - tmp2.CoinUnit) >= 2)
            {
                if (tmp1.CoinUnit > tmp2.CoinUnit)
                    return tmp1;
                else
                    return new MergeCoin(-tmp2.CoinNum, tmp2.CoinUnit);//结果界于－1000~1000
            }

            if (tmp1.CoinUnit > tmp2.CoinUnit)
            {
                tmp1.CoinNum -= tmp2.CoinNum / 1000;
            }
            else if (tmp1.CoinUnit == tmp2.CoinUnit)
            {
                tmp1.CoinNum -= tmp2.CoinNum;
            }
            else
            {
                // The result keeps the larger unit, and its mantissa is negative or small.
                tmp1.CoinNum = tmp1.CoinNum / 1000 - tmp2.CoinNum;//界于－1000~1000
                tmp1.CoinUnit = tmp2.CoinUnit;
            }
            // If the mantissa falls below 1, one unit step is borrowed back so the number keeps
            // its precision. For example, 0.5B becomes 500A. This happens only once, and never
            // below 'A'.
            if (tmp1.CoinUnit >= 'A' && (Math.Abs(tmp1.CoinNum) < 1))
            {
                tmp1.CoinNum *= 1000;
                tmp1.CoinUnit--;
            }
            tmp1.CoinNum = GetAcc(tmp1);
            return tmp1;
        }
        public static MergeCoin operator -(MergeCoin tmp1, float tmp2)
        {
            return tmp1 - new MergeCoin(tmp2);
        }
        public static MergeCoin operator -(float tmp2, MergeCoin tmp1)
        {
            return new MergeCoin(tmp2) - tmp1;
        }
        /// <summary>
        /// Every comparison subtracts and looks only at the sign of the difference, so a gap of two
        /// or more units is decided by the larger side alone.
        /// </summary>
        public static bool operator >(MergeCoin tmp1, MergeCoin tmp2)
        {
            MergeCoin tmpCoin3 = tmp1 - tmp2;
            if (tmpCoin3.CoinNum > 0)
                return true;
            else
                return false;
        }
        public static bool operator >(float tmp1, MergeCoin tmp2)
        {
            return new MergeCoin(tmp1) > tmp2;
        }
        public static bool operator >(MergeCoin tmp1, float tmp2)
        {
            return tmp1 > new MergeCoin(tmp2);
        }
        public static bool operator >=(MergeCoin tmp1, MergeCoin tmp2)
        {
            MergeCoin tmpCoin3 = tmp1 - tmp2;
            if (tmpCoin3.CoinNum >= 0)
                return true;
            else
                return false;
        }
        public static bool operator >=(float tmp1, MergeCoin tmp2)
        {
            return new MergeCoin(tmp1) >= tmp2;
        }
        public static bool operator >=(MergeCoin tmp1, float tmp2)
        {
            return tmp1 >= new MergeCoin(tmp2);
        }
        public static bool operator <(MergeCoin tmp1, MergeCoin tmp2)
        {
            MergeCoin tmpCoin3 = tmp1 - tmp2;
            if (tmpCoin3.CoinNum < 0)
                return true;
            else
                return false;
        }
        public static bool operator <(float tmp1, MergeCoin tmp2)
        {
            return new MergeCoin(tmp1) < tmp2;
        }
        public static bool operator <(MergeCoin tmp1, float tmp2)
        {
            return tmp1 < new MergeCoin(tmp2);
        }
        public static bool operator <=(MergeCoin tmp1, MergeCoin tmp2)
        {
            MergeCoin tmpCoin3 = tmp1 - tmp2;
            if (tmpCoin3.CoinNum <= 0)
                return true;
            else
                return false;
        }
        public static bool operator <=(float tmp1, MergeCoin tmp2)
        {
            return new MergeCoin(tmp1) <= tmp2;
        }
        public static bool operator <=(MergeCoin tmp1, float tmp2)
        {
            return tmp1 <= new MergeCoin(tmp2);
        }
        public static MergeCoin operator *(MergeCoin tmp1In, float num)
        {
            MergeCoin tmp3 = new MergeCoin(tmp1In);
            tmp3.CoinNum *= num;
            // A growing result is carried upward in a loop. A factor below 1 never steps the unit
            // down, so the mantissa can drop below 1.
            while (tmp3.CoinNum >= 1000)
            {
                tmp3.CoinNum /= 1000;
                tmp3.CoinUnit++;
            }
            tmp3.CoinNum = GetAcc(tmp3);
            return tmp3;
        }
        public static MergeCoin operator *(float num, MergeCoin tmp1In)
        {
            MergeCoin tmp3 = new MergeCoin(tmp1In);
            tmp3.CoinNum *= num;
            while (tmp3.CoinNum >= 1000)
            {
                tmp3.CoinNum /= 1000;
                tmp3.CoinUnit++;
            }
            tmp3.CoinNum = GetAcc(tmp3);
            return tmp3;
        }
    }
}
