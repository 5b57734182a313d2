/*
 * Bookmark record pairing a name with a stored Type, a fresh identifier and a growable list of
 * sensor parameters.
 */
using System;
using System.Collections.Generic;

namespace FenveRia.ViewModels.XML
{
    public class BookmarkXML
    {
        public Guid ID { get; set; }
        public String Name { get; set; }
        public Type ModelToView { get; set; }
        public List<SensorParameterXML> SensorParameters { get; set; }

        public BookmarkXML( String NameOfBookmark, Type ModelTypeToSave )
        {
            // Each construction draws a new Guid, so equal names and types still give distinct
            // IDs; the list starts empty, not null.
            ID = Guid.NewGuid();
            Name = NameOfBookmark;
            ModelToView = ModelTypeToSave;
            SensorParameters = new List<SensorParameterXML>();
        }
    }
}
