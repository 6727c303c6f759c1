/*
 * Data shapes for category listings. DataCategories nests categoryType groups, each holding named
 * groups of CategoryChildItem. CategoryListByType and CategoryListGame are flat lists of items.
 * CategoryChildItem mixes video fields (duration) and story fields in one type.
 */
using System.Collections.Generic;

public class DataCategories
{
    public List<CategoryBase> data { get; set; }
}

public class CategoryBase
{
    public int categoryType { get; set; }
    public List<CategoryTypeGroup> items { get; set; }
}

public class CategoryTypeGroup
{
    public int categoryId { get; set; }
    public string categoryName { get; set; }
    public List<CategoryChildItem> items { get; set; }
}

public class CategoryListByType
{
    public List<CategoryChildItem> data { get; set; }
}

public class CategoryChildItem
{
    public int id { get; set; }
    public string thumbnailPath { get; set; }
    public string name { get; set; }
    //video
    public int duration { get; set; }
    /// <summary>
    /// The detail list matches this against the user's unit-point keys for types 1 and 2, while
    /// type 3 matches id instead.
    /// </summary>
    public int cateUnitId { get; set; }
    public int categoryType { get; set; }
    public int status { get; set; }
    // story
    public string storySubject { get; set; }
    public string storyVocabulary { get; set; }
    public string storyVocabularyVi { get; set; }
    public string storyVip { get; set; }
    public int storyIdIspeak { get; set; }
    public int isFinish { get; set; }
    public int platformId { get; set; }
}


public class CategoryListGame
{
    public List<CategoryGameItem> data { get; set; }
}

public class CategoryGameItem
{
    public int id { get; set; }
    public string thumbnailPath { get; set; }
    public string name { get; set; }
    public int cateUnitId { get; set; }
    public int categoryType { get; set; }
    public int status { get; set; }
    
}
