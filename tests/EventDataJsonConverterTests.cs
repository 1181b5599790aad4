/*
 * Round-trips event and telemetry DTOs through Newtonsoft.Json. Each test builds a value,
 * serializes it and reads it back, then checks the written JSON shape or that the fields read back
 * equal those written.
 */
using System;
using System.Collections.Generic;
using Lorvinix.TouchPoints.Models.LogV2;
using Lorvinix.TouchPoints.Models.Telemetry;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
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

			// The dictionary is written as an array of key/value objects in the order the entries
			// were added, and the long 30 stays a bare number.
			Assert.Contains("[{\"key\":\"item\",\"value\":\"7\"},{\"key\":\"seconds\",\"value\":30}]", json);
			Assert.Equal(dto.Data, read.Data);
		}

		[Fact]
		public void ATelemetryDataPointWithoutElapsedTimeReadsBack()
		{
			var point = new TelemetryDataPointDto { SessionId = Guid.NewGuid(), SequenceNumber = 0, Time = DateTimeOffset.UnixEpoch, Attributes = new JObject() };

			var read = JsonConvert.DeserializeObject<TelemetryDataPointDto>(JsonConvert.SerializeObject(point));

			Assert.Null(read.ElapsedMilliseconds);
			Assert.Equal(point.SessionId, read.SessionId);
		}
	}
}
