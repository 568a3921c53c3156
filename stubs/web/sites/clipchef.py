"""Stand-in for ClipChef (www.clipchef.com): recipe video pages (canonical link, bookmark title,
description; one video embeds a YouTube player instead), the search page and the .flv media."""
from html import escape
from server import site, catalogue, reply, media, matching

VIDEOS = catalogue('clipchef')
VIDEOS += [
    {'id': '7801', 'title': 'Chocolate Lava Cake', 'description': 'A molten centre in twenty minutes.'},
    {'id': '7802', 'title': 'Lemon Sponge Cake', 'description': 'Light and zesty.'},
    {'id': '7803', 'title': 'Fresh Basil Pesto', 'description': 'Pesto in a mortar.', 'youtube': 'ccPesto0x01'},
]
catalogue('youtube').extend({'id': v['youtube'], 'title': v['title'], 'description': v['description']}
                            for v in VIDEOS if 'youtube' in v)


def page_url(v):
    return 'http://www.clipchef.com/video/%s/%s/' % (v['id'], v['title'].lower().replace(' ', '-'))


@site('clipchef.com', 'www.clipchef.com')
def clipchef(req):
    if req.path.startswith('/flvideo/'):
        return media('clipchef-' + req.path[9:].rsplit('.', 1)[0], 'flv')
    if req.path == '/search/':
        return reply('<html><body>%s</body></html>' % ''.join(
            '<p class="video_title"><a href="%s">%s</a></p>' % (page_url(v), escape(v['title']))
            for v in matching(VIDEOS, req.query.get('search_id'))))
    # /video/{id}/{slug}/ or /video/{id}/
    v = next((v for v in VIDEOS if (req.path + '/').startswith('/video/%s/' % v['id'])), None)
    if v:
        player = ('<embed src="http://www.youtube.com/v/%s&hl=en_US">' % v['youtube'] if 'youtube' in v
                  else '<div id="player"></div>')
        return reply('<html><head><link rel="canonical" href="%s"><meta name="description" content="%s"></head>'
                     '<body><span class="bookmark_text">%s</span>%s</body></html>'
                     % (page_url(v), escape(v['description']), escape(v['title']), player))
