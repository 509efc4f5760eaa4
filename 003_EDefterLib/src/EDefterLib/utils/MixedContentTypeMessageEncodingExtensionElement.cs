/*
 * Configuration element that lets a WCF config file declare the mixed text/MTOM encoding through
 * messageVersion and writeEncoding attributes. Both values live in the ConfigurationElement
 * property bag and are turned from attribute strings into objects by the nested TypeConverters.
 * CreateBindingElement builds a MixedContentTypeMessageEncodingBindingElement and runs
 * ApplyConfiguration on it, which copies both values across. BindingElementType reports that same
 * type.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Configuration;
using System.ServiceModel.Channels;
using System.ComponentModel.Design.Serialization;
using System.ServiceModel.Configuration;

namespace EDefterLib.utils
{
    [ComVisible(false)]
    public class MixedContentTypeMessageEncodingExtensionElement : BindingElementExtensionElement
	{
		/// <summary>
		/// These names, accepted values and defaults are const, so they can serve both as attribute
		/// arguments and as switch case labels in the converters.
		/// </summary>
		private class ConfigurationStrings
		{
			internal const string MessageVersion = "messageVersion";
			internal const string WriteEncoding = "writeEncoding";
			internal const string None = "None";
			internal const string Default = "Default";
			internal const string Soap11 = "Soap11";
			internal const string Soap11WSAddressing10 = "Soap11WSAddressing10";
			internal const string Soap11WSAddressingAugust2004 = "Soap11WSAddressingAugust2004";
			internal const string Soap12 = "Soap12";
			internal const string Soap12WSAddressing10 = "Soap12WSAddressing10";
			internal const string Soap12WSAddressingAugust2004 = "Soap12WSAddressingAugust2004";
			internal const string UTF8 = "UTF-8";
			internal const string UTF7 = "UTF-7";
			internal const string UTF32 = "UTF-32";
			internal const string DefaultMessageVersion = "Soap12WSAddressing10";
			internal const string DefaultWriteEncoding = "UTF-8";
		}

		/// <summary>
		/// When the attribute is absent, the default string Soap12WSAddressing10 passes through
		/// MessageVersionConverter and becomes MessageVersion.Soap12WSAddressing10. This differs
		/// from the MessageVersion.Default that the binding element starts with when it is created
		/// in code.
		/// </summary>
		[ConfigurationProperty(ConfigurationStrings.MessageVersion, DefaultValue = ConfigurationStrings.DefaultMessageVersion)]
		[TypeConverter(typeof(MessageVersionConverter))]
		public MessageVersion MessageVersion
		{
			get { return (MessageVersion)base[ConfigurationStrings.MessageVersion]; }
			set { base[ConfigurationStrings.MessageVersion] = value; }
		}

		/// <summary>
		/// The default string UTF-8 likewise becomes Encoding.UTF8 through WriteEncodingConverter.
		/// </summary>
		[ConfigurationProperty(ConfigurationStrings.WriteEncoding, DefaultValue = ConfigurationStrings.DefaultWriteEncoding)]
		[TypeConverter(typeof(WriteEncodingConverter))]
		public Encoding WriteEncoding
		{
			get { return (Encoding)base[ConfigurationStrings.WriteEncoding]; }
			set { base[ConfigurationStrings.WriteEncoding] = value; }
		}

		/// <summary>
		/// The base call runs first, then both configured values are copied. The cast throws
		/// InvalidCastException for any other binding element type.
		/// </summary>
		public override void ApplyConfiguration(BindingElement bindingElement)
		{
			base.ApplyConfiguration(bindingElement);
			MixedContentTypeMessageEncodingBindingElement binding = (MixedContentTypeMessageEncodingBindingElement)bindingElement;
			binding.MessageVersion = this.MessageVersion;
			binding.WriteEncoding = this.WriteEncoding;
		}
		public override Type BindingElementType
		{
			get { return typeof(MixedContentTypeMessageEncodingBindingElement); }
		}

		protected override BindingElement CreateBindingElement()
		{
			MixedContentTypeMessageEncodingBindingElement bindingElement = new MixedContentTypeMessageEncodingBindingElement();
			this.ApplyConfiguration(bindingElement);
			return bindingElement;
		}

		/// <summary>
		/// Converts config strings to MessageVersion and back. The base CanConvertTo already
		/// accepts string, so only InstanceDescriptor is added here.
		/// </summary>
		private class MessageVersionConverter : TypeConverter
		{
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (typeof(string) == sourceType)
				{
					return true;
				}

				return base.CanConvertFrom(context, sourceType);
			}

			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (typeof(InstanceDescriptor) == destinationType)
				{
					return true;
				}

				return base.CanConvertTo(context, destinationType);
			}

			/// <summary>
			/// Matching is exact and case sensitive, so "soap12" or any unlisted name throws
			/// ArgumentOutOfRangeException. A value that is not a string goes to the base
			/// converter.
			/// </summary>
			public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
			{
				if (value is string)
				{
					string versionString = (string)value;
					switch (versionString)
					{
						case ConfigurationStrings.None:
							return MessageVersion.None;

						case ConfigurationStrings.Default:
							return MessageVersion.Default;

						case ConfigurationStrings.Soap11:
							return MessageVersion.Soap11;

						case ConfigurationStrings.Soap11WSAddressing10:
							return MessageVersion.Soap11WSAddressing10;

						case ConfigurationStrings.Soap11WSAddressingAugust2004:
							return MessageVersion.Soap11WSAddressingAugust2004;

						case ConfigurationStrings.Soap12:
							return MessageVersion.Soap12;

						case ConfigurationStrings.Soap12WSAddressing10:
							return MessageVersion.Soap12WSAddressing10;

						case ConfigurationStrings.Soap12WSAddressingAugust2004:
							return MessageVersion.Soap12WSAddressingAugust2004;
					}
					throw new ArgumentOutOfRangeException("value");
				}
				return base.ConvertFrom(context, culture, value);
			}

			/// <summary>
			/// The value is compared against each of the eight static versions in turn, and any
			/// other version throws. Default is tested before the specific names, so an instance
			/// equal to MessageVersion.Default is written as Default.
			/// </summary>
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				if (typeof(string) == destinationType && value is MessageVersion)
				{
					MessageVersion version = (MessageVersion)value;
					if (version == MessageVersion.None)
					{
						return ConfigurationStrings.None;
					}
					else if (version == MessageVersion.Default)
					{
						return ConfigurationStrings.Default;
					}
					else if (version == MessageVersion.Soap11)
					{
						return ConfigurationStrings.Soap11;
					}
					else if (version == MessageVersion.Soap11WSAddressing10)
					{
						return ConfigurationStrings.Soap11WSAddressing10;
					}
					else if (version == MessageVersion.Soap11WSAddressingAugust2004)
					{
						return ConfigurationStrings.Soap11WSAddressingAugust2004;
					}
					else if (version == MessageVersion.Soap12)
					{
						return ConfigurationStrings.Soap12;
					}
					else if (version == MessageVersion.Soap12WSAddressing10)
					{
						return ConfigurationStrings.Soap12WSAddressing10;
					}
					else if (version == MessageVersion.Soap12WSAddressingAugust2004)
					{
						return ConfigurationStrings.Soap12WSAddressingAugust2004;
					}
					throw new ArgumentOutOfRangeException("value");
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}

		private class WriteEncodingConverter : TypeConverter
		{
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (typeof(string) == sourceType)
				{
					return true;
				}
				return base.CanConvertFrom(context, sourceType);
			}

			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (typeof(InstanceDescriptor) == destinationType)
				{
					return true;
				}
				return base.CanConvertTo(context, destinationType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
			{
				if (value is string)
				{
					string encoding = (string)value;
					// The input is upper-cased with the current culture before matching, so
					// "utf-8" works as well as "UTF-8". The hyphen is still required, and any name
					// other than the three listed, such as "UTF-16", throws
					// ArgumentOutOfRangeException.
					switch (encoding.ToUpper())
					{
						case ConfigurationStrings.UTF8:
							return Encoding.UTF8;

						case ConfigurationStrings.UTF7:
							return Encoding.UTF7;

						case ConfigurationStrings.UTF32:
							return Encoding.UTF32;
					}
					throw new ArgumentOutOfRangeException("value");
				}
				return base.ConvertFrom(context, culture, value);
			}

			/// <summary>
			/// Matching uses Encoding.Equals against the three static encodings. A UTF8Encoding
			/// built without a byte order mark is not equal to Encoding.UTF8, so it throws like any
			/// other unlisted encoding.
			/// </summary>
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				if (typeof(string) == destinationType && value is Encoding)
				{
					Encoding encoding = (Encoding)value;
					if (Encoding.UTF8.Equals(encoding))
					{
						return ConfigurationStrings.UTF8;
					}
					else if (Encoding.UTF7.Equals(encoding))
					{
						return ConfigurationStrings.UTF7;
					}
					else if (Encoding.UTF32.Equals(encoding))
					{
						return ConfigurationStrings.UTF32;
					}
					throw new ArgumentOutOfRangeException("value");
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
