/*
 * Persists the map plotter's entities as a JSON string in application settings and restores them
 * into the same plotter. Save serializes the list built from the plotter's root and awaits the
 * settings write. Load deserializes that string into a SerializableEntityList and hands it to
 * InitFromSerializableEntityList.
 */
using System;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace JaldeVia.Test.Logic
{
    public class MainMapSaver
    {
        private MapControl.Logic.Maps.ObjectPlotter objectPlotter;

        /// <summary>
        /// Create main map settings saver.
        /// </summary>
        /// <param name="objectPlotter"></param>
        public MainMapSaver(MapControl.Logic.Maps.ObjectPlotter objectPlotter)
        {
            this.objectPlotter = objectPlotter;
        }

        /// <summary>
        /// Save main map data to application settings.
        /// </summary>
        /// <returns></returns>
        public async Task Save()
        {
            var serializableEntities = objectPlotter.PlottableEntities.GetSerializableEntityListFromRoot();
            var serializableEntitiesJson = JsonConvert.SerializeObject(serializableEntities);

            // This only updates the in-memory setting; the awaited SaveSettings call that follows
            // persists it.
            SettingsManager.SetSetting(Common.Constants.SETTING_MAIN_MAP_CONTENTS, serializableEntitiesJson);
            await SettingsManager.SaveSettings();
        }

        /// <summary>
        /// Load main map data from application settings.
        /// </summary>
        public void Load()
        {
            var mapContents = SettingsManager.GetStringSetting(Common.Constants.SETTING_MAIN_MAP_CONTENTS);

            // With no stored contents, Load does nothing and the plotter keeps its current
            // entities.
            if (!String.IsNullOrWhiteSpace(mapContents))
            {
                var serializableEntities = JsonConvert.DeserializeObject<MapControl.Models.Plotting.SerializableEntityList>(mapContents);
                objectPlotter.PlottableEntities.InitFromSerializableEntityList(serializableEntities);
            }
        }
    }
}
