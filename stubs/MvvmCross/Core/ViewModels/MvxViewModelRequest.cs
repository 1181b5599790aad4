// Stand-in of MvvmCross (stubs/MvvmCross): requests to show a view model, and their text form; not the real library.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using MvvmCross.Base;

namespace MvvmCross.ViewModels
{
	public class MvxViewModelRequest
	{
		public MvxViewModelRequest()
		{
		}

		public MvxViewModelRequest(Type viewModelType)
		{
			ViewModelType = viewModelType;
		}

		public MvxViewModelRequest(Type viewModelType, IMvxBundle parameterBundle, IMvxBundle presentationBundle)
		{
			ViewModelType = viewModelType;
			ParameterValues = parameterBundle?.Data;
			PresentationValues = presentationBundle?.Data;
		}

		public Type ViewModelType { get; set; }

		public IDictionary<string, string> ParameterValues { get; set; }

		public IDictionary<string, string> PresentationValues { get; set; }
	}

	/// <summary>A request for a view model that has already been loaded (by the navigation service).</summary>
	public class MvxViewModelInstanceRequest : MvxViewModelRequest
	{
		public MvxViewModelInstanceRequest(Type viewModelType)
			: base(viewModelType)
		{
		}

		public MvxViewModelInstanceRequest(IMvxViewModel viewModelInstance)
			: base(viewModelInstance.GetType())
		{
			ViewModelInstance = viewModelInstance;
		}

		[JsonIgnore]
		public IMvxViewModel ViewModelInstance { get; set; }
	}

	public interface IMvxNavigationSerializer
	{
		IMvxTextSerializer Serializer { get; }
	}

	/// <summary>JSON text form of requests (types are written as assembly-qualified names).</summary>
	public class MvxJsonNavigationSerializer : IMvxNavigationSerializer, IMvxTextSerializer
	{
		private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { Converters = { new TypeConverter() } };

		public IMvxTextSerializer Serializer => this;

		public T DeserializeObject<T>(string inputText)
		{
			return JsonSerializer.Deserialize<T>(inputText, s_options);
		}

		public string SerializeObject(object toSerialise)
		{
			return JsonSerializer.Serialize(toSerialise, toSerialise.GetType(), s_options);
		}

		private sealed class TypeConverter : JsonConverter<Type>
		{
			public override Type Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			{
				var name = reader.GetString();
				return name == null ? null : Type.GetType(name, true);
			}

			public override void Write(Utf8JsonWriter writer, Type value, JsonSerializerOptions options)
			{
				writer.WriteStringValue(value.AssemblyQualifiedName);
			}
		}
	}
}
