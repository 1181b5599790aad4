using System.Collections.Generic;
using Lorvinix.TouchPoints.Models.LogV2;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
	public class EventDataJsonConverterTests
	{
		[Fact]
		public void ReadsBackWhatItWrites()
		{
			var dto = new FullEventDto { EventType = "play", Data = new Dictionary<string, object> { ["item"] = "7", ["seconds"] = 30L } };

			var json = JsonConvert.SerializeObject(dto);
			var read = JsonConvert.DeserializeObject<FullEventDto>(json);

			Assert.Contains("[{\"key\":\"item\",\"value\":\"7\"},{\"key\":\"seconds\",\"value\":30}]", json);
			Assert.Equal(dto.Data, read.Data);
		}
	}
}
