/*
 * Pairs a value with the AssetContext it belongs to; both are fixed at construction.
 */
namespace Beltelio.Assets
{
	public class ContextualObject<TValue> : IContextual<TValue>
	{
		public ContextualObject(AssetContext context, TValue value)
		{
			Context = context;
			Value = value;
		}

		public AssetContext Context
		{
			get;
			private set;
		}

		public TValue Value
		{
			get;
			private set;
		}
	}
}
