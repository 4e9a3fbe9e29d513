using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// A small seeded pseudo-random sequence (linear congruential), so the same launch time gives
    /// the same order of hints and thumbnail delays.
    /// </summary>
    public class RandomNumberGenerator
    {
        private uint state;

        public RandomNumberGenerator(long seed)
        {
            state = (uint)(seed & 0x7fffffff) | 1u;
        }

        /// <summary>The next value, never negative.</summary>
        public int getNext()
        {
            state = unchecked(state * 1103515245u + 12345u);
            return (int)((state >> 1) & 0x3fffffff);
        }
    }

    /// <summary>A request body that writes itself as JSON, its public fields as members.</summary>
    public class JSONObject
    {
        public string getSerializedJSONString()
        {
            return JsonSerializer.Serialize(this, GetType(), new JsonSerializerOptions { IncludeFields = true });
        }

        public override string ToString() => getSerializedJSONString();
    }

    /// <summary>The go-to-full-view button under the partial result list.</summary>
    internal class ConversationtButton : ButtonBasicText
    {
        public ConversationtButton(string presetName, string name) : base(presetName, name)
        {
        }
    }

    /// <summary>Constants of the voice search.</summary>
    public static class VoiceDefine
    {
    }
}
