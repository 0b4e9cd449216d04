using System;

namespace Tallelio.Alex.Features
{
	/// <summary>
	/// [assembly: Feature(typeof(X))] registers feature X; FeatureCollection.AddFromAssembly reads these.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
	public class FeatureAttribute : Attribute
	{
		private Type _featureType;

		public FeatureAttribute(Type featureType)
		{
			_featureType = featureType;
		}

		public AlFeature CreateFeature()
		{
			return (AlFeature)Activator.CreateInstance(_featureType, true);
		}
	}
}
