/*
 * The categories available at one location, together with the authority that serves it. Created
 * stamps when the object was built.
 */
using System;
using System.Collections.Generic;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class AuthorityCategories
    {
        public DateTime Created { get; private set; }

        public FullLocation Location { get; set; }
        public LocalAuthority Authority { get; set; }
        public IList<Category> Categories { get; set; }

        public AuthorityCategories()
        {
            // Local time at construction. The private setter means only this constructor sets it.
            Created = DateTime.Now;
        }
    }
}
