using System;

namespace Solnelix.MiniGames
{
    /// <summary>
    /// 列挙値をビット番号とする32ビットのフラグ
    /// </summary>
    public sealed class BitFlags32
    {
        private uint _bits;

        public bool Check(Enum flag)
        {
            return (_bits & Mask(flag)) != 0;
        }

        public void Set(Enum flag, bool value)
        {
            if (value) { _bits |= Mask(flag); }
            else { _bits &= ~Mask(flag); }
        }

        private static uint Mask(Enum flag)
        {
            return 1u << Convert.ToInt32(flag);
        }
    }
}
