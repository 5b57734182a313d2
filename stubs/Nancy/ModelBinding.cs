// Stands in for Nancy.ModelBinding's Bind<T>() and BindTo(instance) (Nancy 1.x): a JSON body is
// read onto the model, otherwise form, query and route values are bound onto its properties by name.
using System;
using System.ComponentModel;
using System.Reflection;
using Nancy.Extensions;
using Newtonsoft.Json;

namespace Nancy.ModelBinding
{
    public static class ModuleExtensions
    {
        public static TModel Bind<TModel>(this NancyModule module)
        {
            return module.BindTo(Activator.CreateInstance<TModel>());
        }

        public static TModel BindTo<TModel>(this NancyModule module, TModel instance)
        {
            Request request = module.Request;
            if (request.ContentType.Contains("json"))
            {
                JsonConvert.PopulateObject(request.Body.AsString(), instance,
                    new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
                return instance;
            }
            foreach (PropertyInfo property in typeof(TModel).GetProperties())
            {
                string value = ((DynamicDictionary)request.Form)[property.Name]
                    ?? ((DynamicDictionary)request.Query)[property.Name]
                    ?? ((DynamicDictionary)module.Context.Parameters)[property.Name];
                if (value == null || !property.CanWrite)
                {
                    continue;
                }
                TypeConverter converter = TypeDescriptor.GetConverter(property.PropertyType);
                if (property.PropertyType == typeof(string))
                {
                    property.SetValue(instance, value);
                }
                else if (value.Length > 0 && converter.CanConvertFrom(typeof(string)))
                {
                    // A value the converter cannot read throws the converter's own exception here,
                    // whereas Nancy reports the failure as a ModelBindingException.
                    property.SetValue(instance, converter.ConvertFromInvariantString(value));
                }
            }
            return instance;
        }
    }
}
