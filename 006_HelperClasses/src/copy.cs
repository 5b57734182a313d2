namespace HelperClasses
{
    using System;
    using System.Reflection;

    public static class Copy
    {
        /// <summary>
        /// Copies every writable public property of CopyTo whose name also exists on CopyFrom, using
        /// runtime types. A property that is read-only on CopyTo is skipped. One whose types don't
        /// match makes SetValue throw, leaving earlier properties already copied.
        /// </summary>
        public static void CopyCommonProperties<T, U>(T CopyFrom, ref U CopyTo)
        {
            //Get the properties of the new object
            PropertyInfo[] oldlist = CopyTo.GetType().GetProperties();

            //Loop these and see if they also exist in the old object
            foreach (PropertyInfo item in oldlist)
            {
                if (item.CanWrite && CopyFrom.GetType().GetProperty(item.Name) != null)
                {
                    //Get the value of the current property
                    object val = CopyFrom.GetType().GetProperty(item.Name).GetValue(CopyFrom, null);
                    //Now set the value
                    CopyTo.GetType().GetProperty(item.Name).SetValue(CopyTo, val, null);
                }
            }
        }

        public static object CloneObject(object opSource)
        {
            Type objType = opSource.GetType();
            // Needs a public parameterless constructor on the runtime type, or CreateInstance
            // throws.
            object objTarget = Activator.CreateInstance(objType);
            // Non-public instance properties are included too, so private setters and backing
            // state are cloned as well.
            PropertyInfo[] propertyInfo = objType.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (PropertyInfo item in propertyInfo)
            {
                if (item.CanWrite && item.GetIndexParameters().Length == 0)
                {
                    // Reference-type properties other than string are cloned recursively; value
                    // types, enums and strings are copied as they are. Arrays and collections go
                    // down this path too, so their type needs a parameterless constructor.
                    if (!item.PropertyType.IsValueType && !item.PropertyType.IsEnum && !item.PropertyType.Equals(typeof(System.String)))
                    {
                        object objPropertyValue = item.GetValue(opSource, null);

                        if (objPropertyValue == null)
                        {
                            item.SetValue(objTarget, null, null);
                        }
                        else
                        {
                            // Recursion has no cycle check: an object graph that points back to
                            // itself recurses until the stack overflows.
                            item.SetValue(objTarget, CloneObject(objPropertyValue), null);
                        }
                    }
                    else
                    {
                        item.SetValue(objTarget, item.GetValue(opSource, null), null);
                    }
                }
            }
            // Indexers are skipped above, so a list's elements are added here as they are.
            if (opSource is System.Collections.IList)
            {
                foreach (object element in (System.Collections.IList)opSource)
                {
                    ((System.Collections.IList)objTarget).Add(element);
                }
            }
            return objTarget;
        }
   }
}
