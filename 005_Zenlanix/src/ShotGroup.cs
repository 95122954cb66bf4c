/*
 * Persisted group of shots in a session, carrying club, ball, target-mode, normalization and tag
 * settings plus a display colour. Every change routed through OnPropertyChanged first pushes the
 * group into OnShotGroupChangedObservable and then raises PropertyChanged; colour changes are also
 * published on their own observable. Complex values are stored as JSON text in TextBlob companion
 * columns, normalization ids use -1 for none, and equality and hashing use the database Id alone.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Zenlanix;
using Zenlanix.Tools;
using Zenlanix.DataStructures.Ball;
using Zenlanix.DataStructures.Club;
using Zenlanix.ShotTree;
using Zenlanix.Tags;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using UniRx;
using UnityEngine;
using Utils;
using Logger = Zenlanix.Tools.Logger;

public class ShotGroup : IGroupData<PerformanceShot>, IChildData, System.ComponentModel.INotifyPropertyChanged
{
    #region PropertyChanged
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Both notifications fire for every name, the observable before the event.
    /// </summary>
    public void OnPropertyChanged(string name)
    {
        OnShotGroupChangedObservable.OnNext(this);
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
    }
    #endregion
    #region From database

    [PrimaryKey, AutoIncrement] public int Id { get; set; }

    private string _name;
    private const string NameProperty = "Name";
    /// <summary>
    /// No equality guard here, so assigning the same name still notifies.
    /// </summary>
    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            OnPropertyChanged(NameProperty);
        }
    }

    public string ClubName { get; set; } = "Dr";
    private const string ColorProperty = "Color";
    private const string ClubNameText = "ClubName";
    private const string BallNameText = "BallName";

    /// <summary>
    /// Stored through ColorJson; the setter publishes the value, converted to Color, before the
    /// general change notice.
    /// </summary>
    [TextBlob(nameof(ColorJson))]
    public Color32 Color
    {
        get => _groupColor;
        set
        {
            _groupColor = value;
            OnShotGroupColorChangedObservable.OnNext(_groupColor);
            OnPropertyChanged(ColorProperty);
        }
    }
    public string ColorJson { get; set; }

    public int TargetMode { get; set; }
    public float LastDistance { get; set; }

    [TextBlob(nameof(ClubJson))]
    public Club Club { get; set; } = new Club();
    public int ClubType { get; set; }
    public string ClubJson { get; set; }

    public int CurrentBallId { get; set; } = -1;
    public int NormalizeToBallId { get; set; } = -1;

    public int BallType { get; set; }

    [TextBlob(nameof(BallJson))]
    public Ball Ball { get; set; }
    public string BallJson { get; set; }
    /// <summary>
    /// Backing fields start at -1, the same value the properties return for null.
    /// </summary>
    private int? _currentBallGroupId = -1;
    private int? _normalizeToBallGroupId = -1;

    [ForeignKey(typeof(PerformanceSession))]
    public int SessionForeignKey { get; set; }
    [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead)] public PerformanceSession Session { get; set; }

    [OneToMany(CascadeOperations = CascadeOperation.All)]
    public ObservableCollection<PerformanceShot> Shots { get; set; } =
        new ObservableCollection<PerformanceShot>();

    [TextBlob(nameof(TagsJson))]
    public List<Tag> Tags { get; set; }
    public string TagsJson { get; set; }
    public bool IsTargetMode { get; set; }
    public float TargetPosition { get; set; }
    public float TargetMinDistance { get; set; }
    public float TargetMaxDistance { get; set; }
    public bool CarryTargetMode { get; set; }
    public bool IsStaticTargetMode { get; set; }
    public float TargetModeRadius { get; set; }
    public float TargetModeRadiusPercentage { get; set; }

    /// <summary>
    /// Reads never give null: a null stored or assigned value comes back as -1, so setting null and
    /// then reading gives -1.
    /// </summary>
    public int? CurrentBallGroupId
    {
        get => _currentBallGroupId ?? -1;
        set
        {
            if (!value.HasValue)
            {
                _currentBallGroupId = -1;
            }
            else
            {
                _currentBallGroupId = value;
            }
        }
    }

    public int? NormalizeToBallGroupId
    {
        get => _normalizeToBallGroupId ?? -1;
        set
        {
            if (!value.HasValue)
            {
                _normalizeToBallGroupId = -1;
            }
            else
            {
                _normalizeToBallGroupId = value;
            }
        }
    }

    #endregion

    #region IGroup
    public int GetChildCount()
    {
        return Shots.Count;
    }

    public IEnumerable<PerformanceShot> GetChildren() => Shots;

    public int GetId() => Id;

    public IGroupData<IChildData> GetParent() => Session;
    #endregion

    #region Not Database

    /// <summary>
    /// Created once per instance by the field initializer and not stored, so a group read from the
    /// database gets a new value each time.
    /// </summary>
    [Ignore]
    public Guid Guid
    {
        get
        {
            return _guid;
        }
    }

    [Ignore]
    public bool Enabled
    {
        get { return _enabled; }
        set
        {
            if (_enabled != value)
            {
                _enabled = value;
                OnPropertyChanged("Enabled");
            }
        }
    }

    #endregion

    #region Private fields

    /// <summary>
    /// Field initializers run before the constructor body, so these observables exist when the
    /// constructor assigns Color.
    /// </summary>
    public SObservable<ShotGroup> OnShotGroupChangedObservable = new SObservable<ShotGroup>();
    public SObservable<Color> OnShotGroupColorChangedObservable = new SObservable<Color>();
    private Guid _guid = Guid.NewGuid();
    private bool _enabled = true;
    private Color32 _groupColor;
    [Obsolete] public BaseNavigatorItem NavigatorItem;
    #endregion

    private static readonly Color DefaultColor = UnityEngine.Color.red;
    /// <summary>
    /// Going through the property rather than the field makes a new group publish red on both
    /// observables as it is created.
    /// </summary>
    public ShotGroup()
    {
        Color = DefaultColor;
    }

    /// <summary>
    /// Returns an empty string when Tags is null; otherwise lists the main settings and joins each
    /// tag's ToString with commas.
    /// </summary>
    public override string ToString()
    {
        if (Tags == null)
        {
            return String.Empty;
        }

        var result = $"" +
                     $"_name: {_name}, " +
                     $"Name: {Name}, " +
                     $"Session: {Session?.Id ?? -1}, " +
                     $"ClubName: {ClubName}, " +
                     $"TargetMode: {TargetMode}, " +
                     $"BallType: {BallType}, " +
                     $"Ball: {Ball}, " +
                     $"IsTargetMode: {IsTargetMode}, " +
                     $"TargetPosition: {TargetPosition}, " +
                     $"TargetMinDistance: {TargetMinDistance}, " +
                     $"TargetMaxDistance: {TargetMaxDistance}, " +
                     $"TargetModeRadius: {TargetModeRadius}, " +
                     $"TargetModeRadiusPercentage: {TargetModeRadiusPercentage}, " +
                     $"Enabled: {Enabled}, " +
                     $"Tags: {string.Join(", ", Tags)}";
        return result;
    }
    
    /// <summary>
    /// Builds a separate group and leaves this one unchanged; the new group has no tags, the
    /// literal club name "ClubName", a tour ball type and red colour.
    /// </summary>
    public ShotGroup CreateDefaultShotGroup(string name)
    {
        return new ShotGroup()
        {
            Name = name,
            Tags = new List<Tag>(),
            ClubName = ClubNameText,
            BallType = (int)Ball.BallTypes.TOUR,
            Color = DefaultColor
        };
    }

    #region EqualityComparer override
    /// <summary>
    /// Hash and equality use only Id, so two groups not yet inserted, both with Id 0, count as
    /// equal.
    /// </summary>
    public override int GetHashCode()
    {
        return Id;
    }

    public override bool Equals(object obj)
    {
        var group = obj as ShotGroup;

        return group != null && group.Id == Id;
    }
    #endregion

    /// <summary>
    /// Tags must be non-null. With club name "7i" and tags "Wind" and "Low" the name becomes
    /// "7i:Wind, Low"; with no tags it is just "7i". The club object's name wins over ClubName when
    /// it is set.
    /// </summary>
    public void SetNameWithClubAndTags()
    {
        var clubName = Club?.ClubName ?? ClubName;
        string tagName = string.Empty;
        int j = 0;
        foreach (var tag in Tags)
        {
            j++;
            tagName += tag.name + (j == Tags.Count ? "" : ", ");
        }

        Name = clubName + (Tags.Count > 0 ? ":" : "") + tagName;
    }

    public Zenlanix.Data.Session.Models.ShotGroupStamp GetStamp()
    {
        return new Zenlanix.Data.Session.Models.ShotGroupStamp(this);
    }

    /// <summary>
    /// Parses ColorJson with Unity's JsonUtility into byte channels, ignoring id; a null or empty
    /// string gives red.
    /// </summary>
    public Color GetColorFromJson()
    {
        Color color = DefaultColor;

        if (!String.IsNullOrEmpty(ColorJson))
        {
            var colorObj = JsonUtility.FromJson<ColorJsonObj>(ColorJson);
            color = new Color32(colorObj.r, colorObj.g, colorObj.b, colorObj.a);
        }

        return color;
    }

    public class ColorJsonObj
    {
        public int id;
        public byte r;
        public byte g;
        public byte b;
        public byte a;
    }

    /// <summary>
    /// Parses an HTML colour string such as "#FF0000" with Unity's parser and converts the result
    /// to byte channels.
    /// </summary>
    public Color32 HexToColor(string hexColor)
    {
        Color color = default(Color);
        ColorUtility.TryParseHtmlString(hexColor, out color);
        return color;
    }
    
    /// <summary>
    /// True only when both group ids are set: a current id of 3 with a normalize-to id of -1 gives
    /// false.
    /// </summary>
    public bool IsGroupNormalized()
    {
        return CurrentBallGroupId != -1 && NormalizeToBallGroupId != -1;
    }

    /// <summary>
    /// Resets both ball ids and both group ids to -1, after which IsGroupNormalized returns false.
    /// </summary>
    public void DisableNormalization()
    {
        CurrentBallId = -1;
        NormalizeToBallId = -1;
        CurrentBallGroupId = -1;
        NormalizeToBallGroupId = -1;
    }
}
