/*
 * Change notice of a DataModel: the key and the value written.
 */
using System.Collections.Generic;

namespace App.Controls2
{
    public delegate void PairHandler(KeyValuePair<string, object> pair);
}
