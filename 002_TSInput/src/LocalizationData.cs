/*
 * Serializable container holding a list of localization rows under one field.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LocalizationData
{
    public List<LocalizationDataRow> LOCALIZATION;
}
