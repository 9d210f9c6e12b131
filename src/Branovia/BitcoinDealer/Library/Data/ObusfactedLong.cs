/*
 * Stores a long as two parts that are summed on read; every assignment, construction included,
 * picks a fresh split.
 */
namespace Branovia.BitcoinDealer.Library.Data {
    public class ObusfactedLong {

        private long _value1;
        private long _value2;

        public long Value {
            get => _value1 + _value2;
            set {
                _value1 = (value >= 0) ? Utils.MathA.Random(0L, Utils.MathA.Ceil(value * 0.9)) : Utils.MathA.Random(Utils.MathA.Ceil(value * 0.9), 0L);
                // Taking the remainder makes the getter's sum equal the assigned value.
                _value2 = value - _value1;
            }
        }

        public ObusfactedLong() : this(0L) { }
        public ObusfactedLong(long value) {
            Value = value;
        }

    }
}
