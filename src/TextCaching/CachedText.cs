/*
 * Stores text for a model in an ITextCache when it is constructed, and later reads back whatever
 * the cache holds for that model.
 */
using Devart.SytaTor;

namespace TextCaching
{
	internal class CachedText
	{
		private ITextCache _cache;

		private object _model;

		public CachedText(ITextCache cache, object model, string text)
		{
			_cache = cache;
			_model = model;
			_cache.AddObject(model, text);
		}

		/// <summary>
		/// Lets an instance be used wherever a string is expected; converting a null instance
		/// throws.
		/// </summary>
		public static implicit operator string(CachedText model)
		{
			return model.ToString();
		}

		public override string ToString()
		{
			return _cache.GetObjectText(_model);
		}
	}
}
