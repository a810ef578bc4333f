/*
 * An immutable amount with its unit. ConvertTo divides by 1000 when converting to tonnes and
 * multiplies by 1000 otherwise, so 2500 kg becomes 2.5 t.
 */
namespace WeighbridgeModule.Model
{
    public struct Weight
    {
        public Weight(float amount, WeightUnit unit)
        {
            Amount = amount;
            Unit = unit;
        }

        public float Amount { get; }

        public WeightUnit Unit { get; }

        public Weight ConvertTo(WeightUnit unit)
        {
            if (unit == Unit)
                return this;
            return new Weight(unit == WeightUnit.Tonne ? Amount / 1000f : Amount * 1000f, unit);
        }
    }
}
