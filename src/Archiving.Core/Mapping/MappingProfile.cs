/*
 * The single AutoMapper profile, which registers how each entity turns into its DTO and each DTO
 * into its view model, with reverse maps where data comes back in. Two string/list converters
 * handle all comma-separated permission strings, and a few ForMember and ConvertUsing entries
 * cover the cases that plain name matching would get wrong.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archiving.Core.Data.Account;
using Archiving.Core.Data.DirectoryManagement;
using Archiving.Core.Data.Document;
using Archiving.Core.Data.Premissions;
using Archiving.Core.DataModels.DTOs.Account;
using Archiving.Core.DataModels.DTOs.DashBoard;
using Archiving.Core.DataModels.DTOs.DirectoryManagement;
using Archiving.Core.DataModels.DTOs.Document;
using Archiving.Core.DataModels.DTOs.Premissions;
using Archiving.Core.DataModels.DTOs.Search;
using Archiving.Core.DataModels.Models;
using Archiving.Core.DataModels.ViewModels.Account;
using Archiving.Core.DataModels.ViewModels.DashBoard;
using Archiving.Core.DataModels.ViewModels.DirectoryManagement;
using Archiving.Core.DataModels.ViewModels.Document;
using Archiving.Core.DataModels.ViewModels.Premissions;
using Archiving.Core.DataModels.ViewModels.Search;
using Archiving.Core.DataModels.ViewModels.SharedViewModels;
using AutoMapper;

namespace Archiving.Core.Mapping
{
    // The one profile: entities to DTOs, DTOs to view models and back.
    public class MappingProfile : Profile
    {
        /// <summary>
        /// All maps are registered once, at construction. AutoMapper pairs members by name and
        /// flattens nested paths such as User.Name into UserName, so only the exceptions are
        /// spelled out below.
        /// </summary>
        public MappingProfile()
        {
            // Granted permission names are kept comma separated.
            CreateMap<string, List<string>>().ConvertUsing(names => (names ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).ToList());
            // Inverse of the split above: a list of A and B is stored as "A,B", and an empty list
            // becomes an empty string. The converter splits "A,,B" into just A and B, and null
            // into an empty list, so a name containing a comma comes back as two names.
            CreateMap<List<string>, string>().ConvertUsing(names => string.Join(",", names));

            CreateMap<LoginVM, LoginDTO>();
            // Reading a user skips RefreshToken. The reverse map also skips Group, so mapping back
            // only sets GroupId and never builds a Group entity from the GroupDTO.
            CreateMap<User, UserDTO>().ForMember(u => u.RefreshToken, o => o.Ignore());
            CreateMap<UserDTO, User>().ForMember(u => u.RefreshToken, o => o.Ignore()).ForMember(u => u.Group, o => o.Ignore());
            CreateMap<UserRegisterVM, UserDTO>();
            CreateMap<UserInputModel, UserDTO>();
            CreateMap<UserDTO, UserVM>();
            CreateMap<Company, CompanyDTO>();
            CreateMap<CompanyDTO, CompanyVM>();
            // ReverseMap registers the opposite direction as well, so roles and groups can be
            // built from their DTOs and view models when they are saved.
            CreateMap<Role, RolesDTO>().ReverseMap();
            CreateMap<RolesDTO, RoleVm>().ReverseMap();
            CreateMap<Group, GroupDTO>().ReverseMap();
            CreateMap<GroupDTO, GroupVM>().ReverseMap();
            CreateMap<PageAction, PageActionDTO>();
            CreateMap<PageActionDTO, PageActionVM>();
            CreateMap<Permission, PermissionDTO>();
            CreateMap<PermissionDTO, PermissionVM>();
            // The ForMember after ReverseMap applies to the DTO-to-entity direction. The nested
            // SchemaDTO is not copied back, so the saved row is linked only by SchemaId.
            CreateMap<UserSchema, UserSchemaDTO>().ReverseMap().ForMember(u => u.Schema, o => o.Ignore());
            CreateMap<UserSchemaModel, UserSchemaDTO>();
            CreateMap<UserSchemaDTO, UserSchemaVM>();
            CreateMap<UserSchemaDTO, UserSchemaInfoVM>();
            // Maps the link's nested Schema instead of the link itself, so the resulting SchemaVM
            // carries the schema's id, not the link row's Id, and UserId is dropped.
            CreateMap<UserSchemaDTO, SchemaVM>().ConvertUsing((userSchema, schema, context) => context.Mapper.Map<SchemaVM>(userSchema.Schema));

            CreateMap<Schema, SchemaDTO>().ReverseMap();
            CreateMap<SchemaDTO, SchemaVM>().ReverseMap();
            CreateMap<SchemaDTO, SchemaInfoVM>();
            CreateMap<SchemaCategory, SchemaCategoryDTO>().ReverseMap();
            CreateMap<SchemaCategoryDTO, SchemaCategoryVM>().ReverseMap();
            CreateMap<SchemaDirectoryDTO, SchemaDirectoryVM>();
            CreateMap<DocumentExtension, DocumentExtensionDTO>().ReverseMap();
            CreateMap<DocumentExtensionDTO, DocumentExtensionVM>().ReverseMap();
            CreateMap<MetaData, MetaDataDTO>().ReverseMap();
            CreateMap<MetaDataDTO, MetaDataVM>().ReverseMap();
            CreateMap<DocumentInfo, DocumentDTO>();
            // This direct entity-to-view-model map is what the DocumentQueryDataVM map below
            // relies on to convert its document list.
            CreateMap<DocumentInfo, DocumentVM>();
            CreateMap<DocumentDTO, DocumentVM>().ReverseMap();
            CreateMap<MoveDocumentVM, MoveDocumentDTO>();
            CreateMap<RemoveDocumentVM, RemoveDocumentDTO>();

            // Entity to DTO only. The mapping recurses into ChildDirectories, Documents and
            // UserDirectories, turning each ICollection into a List of DTOs.
            CreateMap<ArchiveDirectory, DirectoryDTO>();
            CreateMap<DirectoryDTO, DirectoryVM>().ReverseMap();
            CreateMap<CreateDirectoryVM, CreateDirectoryDTO>();
            CreateMap<MoveDirectoryVM, MoveDirectoryDTO>();
            CreateMap<TreeNodesDTO, TreeNodesVM>();
            CreateMap<DirectorySchema, DirectorySchemaDTO>();
            CreateMap<DirectorySchemaDTO, DirectorySchemaVM>().ReverseMap();
            CreateMap<DirectoryTreeWithSchemasDTO, DirectoryTreeWithSchemasVM>();
            CreateMap<DirectoryTreeWithPermissionsDTO, DirectoryTreeWithPermissionsVM>();

            // The permission maps go entity to DTO one way and DTO to view model both ways. On
            // each of them the Premissions member passes through the string/list converters at the
            // top.
            CreateMap<UserDirectory, UserDirectoryDTO>();
            CreateMap<UserDirectoryDTO, UserDirectoryVM>().ReverseMap();
            CreateMap<UserDocument, UserDocumentDTO>();
            CreateMap<UserDocumentDTO, UserDocumentVM>().ReverseMap();
            CreateMap<DirectoryGroupPremissionsVM, DirectoryGroupPremissionsDTO>();

            CreateMap<DocumentSimpleSearchVM, DocumentSimpleSearchDTO>();
            // The generic search result is registered only for DocumentInfo, so each entity in
            // Documents is turned straight into a DocumentVM.
            CreateMap<DocumentQueryDataDTO<DocumentInfo>, DocumentQueryDataVM>();

            // UserName is flattened from Transaction.User.Name, so User has to be loaded or the
            // name stays null; the TransactionActions enum value is written to Action as its name.
            CreateMap<Transaction, TransactionDTO>();
            CreateMap<TransactionDTO, TransactionVM>();
            // Dashboard results are copied member by member, and the string-keyed count
            // dictionaries carry over as they are.
            CreateMap<UserDashBoardDTO, UserDashBoardVM>();
            CreateMap<UserDashBoardChartDTO, UserDashBoardChartVM>();
        }
    }
}
