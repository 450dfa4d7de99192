/*
 * Fills the application Configuration object from flat key/value pairs, first from the local
 * repository and then from the server, and saves server changes locally. Keys are property paths
 * joined with colons, so "Server:Timeout" sets the Timeout property of the object held in the
 * Server property. LoadApplicationConfiguration applies the stored values and starts
 * FetchConfigurationFromServer. When the server answers, only new or changed values are applied
 * through AddValuesToObject. Of those, only the ones that matched a property and parsed are saved,
 * split into inserts and updates by GetDiff.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using BestHTTP;
using TELTALIA.Models;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace TELTALIA.DataAccess
{
    public class ConfigurationService
    {
        private readonly IAuthorizationService _authorizationService;
        private readonly ConfigurationValueRepository _configurationValueRepository;
        private readonly Configuration _applicationConfiguration;
        private readonly GALLANIX.Logging.ILogger _logger;
        private readonly IHCVApplication _application;

        public ConfigurationService(IAuthorizationService authorizationService,
            ConfigurationValueRepository applicationConfigurationEntryRepository,
            Configuration applicationConfiguration,
            GALLANIX.Logging.ILogger logger,
            IHCVApplication application)
        {
            _authorizationService = authorizationService;
            _configurationValueRepository = applicationConfigurationEntryRepository;
            _applicationConfiguration = applicationConfiguration;
            _logger = logger;
            _application = application;
        }

        public void LoadApplicationConfiguration()
        {
            // ToDictionary throws on duplicate keys, and this runs outside the try block below.
            var configurationValues = _configurationValueRepository.GetAll()
                .ToDictionary(x => x.Key, x => x.Value);
            
            var addedValues = new Dictionary<string, string>();
            
            // A failure while applying local values is only logged, and the server fetch still
            // runs.
            try
            {
                AddValuesToObject(_applicationConfiguration, configurationValues, "", addedValues);
            }
            catch (Exception e)
            {
                _logger.LogError("Error while loading application configuration from local database.");
                _logger.LogException(e);
            }

            // The stored values are the baseline that the server values are compared with.
            FetchConfigurationFromServer(configurationValues);
        }

        private void FetchConfigurationFromServer(Dictionary<string, string> currentConfiguration)
        {
            var request = new HTTPRequest(new Uri(_application.ServerURL + "/app/configuration"),
                HTTPMethods.Get, (req, resp) =>
                {
                    // A null or unsuccessful response is ignored, which leaves the locally loaded
                    // configuration in place.
                    if (resp != null && resp.IsSuccess)
                    {
                        var values = new Dictionary<string, string>();

                        // The body must be a JSON array of objects with "key" and "value" members.
                        // Parsing and the duplicate-key check of Add happen before the try block,
                        // so failures here are not logged by it.
                        var valuesAsJson = JArray.Parse(resp.DataAsText);
                        foreach (var jToken in valuesAsJson)
                        {
                            values.Add(jToken["key"].ToString(), jToken["value"].ToString());
                        }

                        try
                        {
                            // Server values equal to the stored ones are skipped, since they were
                            // already applied from the local store. Stored keys that the server
                            // omits are kept.
                            var (added, updated) = GetDiff(values, currentConfiguration);

                            // added and updated never share a key, so their union converts to a
                            // dictionary without collisions.
                            var newConfiguration = added.Union(updated).ToDictionary(pair => pair.Key, pair => pair.Value);

                            var configurationWithValues = new Dictionary<string, string>();
                            AddValuesToObject(_applicationConfiguration, newConfiguration,
                                "", configurationWithValues);

                            // configurationWithValues holds only the keys that hit a property and
                            // parsed. This second diff keeps the insert/update split of the first
                            // one while dropping unmatched or unparsable server keys before
                            // saving.
                            var (addedCtgValues, updatedCtgValues) = GetDiff(configurationWithValues, currentConfiguration);

                            _configurationValueRepository.Save(
                                addedCtgValues.Select(x => new ConfigurationValue() {Key = x.Key, Value = x.Value}),
                                updatedCtgValues.Select(x => new ConfigurationValue() {Key = x.Key, Value = x.Value}));
                        }
                        catch (Exception e)
                        {
                            _logger.LogError("Error while loading application configuration from server.");
                            _logger.LogException(e);
                        }
                    }
                });

            // Errors reported by the authorization service are ignored here.
            _authorizationService.AuthorizeAndSendRequest(request, result => { });
        }

        /// <summary>
        /// Compares by key. Current {A:1} and new {A:2, B:x} give Added {B:x} and Updated {A:2}.
        /// Equal values, and keys found only in currentValues, appear in neither. Values are
        /// compared ordinally, so a difference in case counts as a change.
        /// </summary>
        private (Dictionary<string, string> Added, Dictionary<string, string> Updated) GetDiff(
            Dictionary<string, string> newValues, Dictionary<string, string> currentValues)
        {
            var added = new Dictionary<string, string>();
            var updated = new Dictionary<string, string>();

            foreach (var pair in newValues)
            {
                // Added to configuration
                if (!currentValues.ContainsKey(pair.Key))
                {
                    added.Add(pair.Key, newValues[pair.Key]);
                }

                // Value changed 
                if (currentValues.ContainsKey(pair.Key) && 
                    !currentValues[pair.Key].Equals(newValues[pair.Key], StringComparison.Ordinal)) 
                {
                    updated.Add(pair.Key, newValues[pair.Key]);
                }
            }

            return (added, updated);
        }

        private static void AddValuesToObject(object o, Dictionary<string, string> values, string keyPrefix,
            Dictionary<string, string> addedValues)
        {
            // Walks the public properties of the runtime type of o.
            var properties = o.GetType().GetProperties();
            foreach (var prop in properties)
            {
                string propertyKey = string.IsNullOrEmpty(keyPrefix) ? prop.Name : keyPrefix + ':' + prop.Name;

                if (values.ContainsKey(propertyKey))
                {
                    // A matching key is applied only to string, int, double or decimal properties.
                    // If the value does not parse, or the property has another type, the key is
                    // silently skipped and not recorded in addedValues.
                    if (prop.PropertyType == typeof(string))
                    {
                        prop.SetValue(o, values[propertyKey]);
                        addedValues.Add(propertyKey, values[propertyKey]);
                    }
                    else if (prop.PropertyType == typeof(int) && int.TryParse(values[propertyKey], out var intValue))
                    {
                        prop.SetValue(o, intValue);
                        addedValues.Add(propertyKey, values[propertyKey]);
                    }
                    else if (prop.PropertyType == typeof(double) &&
                             double.TryParse(values[propertyKey], NumberStyles.Float | NumberStyles.AllowThousands,
                                 CultureInfo.InvariantCulture, out var doubleValue))
                    {
                        prop.SetValue(o, doubleValue);
                        addedValues.Add(propertyKey, values[propertyKey]);
                    }
                    else if (prop.PropertyType == typeof(decimal) &&
                             decimal.TryParse(values[propertyKey], NumberStyles.Number,
                                 CultureInfo.InvariantCulture, out var decimalValue))
                    {
                        prop.SetValue(o, decimalValue);
                        addedValues.Add(propertyKey, values[propertyKey]);
                    }
                }
                else if (prop.PropertyType != typeof(string))
                {
                    var value = prop.GetValue(o);
                    if (value == null)
                    {
                        value = Activator.CreateInstance(prop.PropertyType);
                        prop.SetValue(o, value);
                    }

                    AddValuesToObject(value, values, propertyKey, addedValues);
                }
            }
        }
    }
}
