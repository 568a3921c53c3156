"""Stand-in for ThatsHow (www.thatshow.com): video pages (a bookmark_text title, a description
meta tag and the page's own /video/ID/ link, or a YouTube embed that the extension hands to
YouTube), the search page and the .flv media under /flvideo/."""
from html import escape
from server import site, catalogue, reply, media, matching

VIDEOS = catalogue('thatshow')
VIDEOS += [
    {'id': '1201', 'title': 'Fix a Dripping Tap', 'description': 'How to fix a dripping tap.'},
    {'id': '1202', 'title': 'Paint a Fence', 'description': 'How to paint a garden fence.'},
    {'id': '1203', 'title': 'Tile a Bathroom Floor', 'description': 'How to lay floor tiles.', 'youtube': 'ThatsHowTile'},
]
# The YouTube embed of video 1203 is handed to YouTube, whose pages serve it.
catalogue('youtube').append({'id': 'ThatsHowTile', 'title': 'Tile a Bathroom Floor', 'description': 'How to lay floor tiles.'})


def page_url(v):
    return 'http://www.thatshow.com/video/%s/%s.html' % (v['id'], v['title'].lower().replace(' ', '-'))


@site('thatshow.com', 'www.thatshow.com')
def thatshow(req):
    if req.path.startswith('/flvideo/'):
        return media('thatshow-' + req.path[9:].rsplit('.', 1)[0], 'flv')
    if req.path == '/search/':
        return reply('<html><body>%s</body></html>' % ''.join(
            '<p class="video_title"><a href="%s">%s</a></p>' % (page_url(v), escape(v['title']))
            for v in matching(VIDEOS, req.query.get('search_id'))))
    parts = req.path.split('/')
    v = next((v for v in VIDEOS if parts[1:3] == ['video', v['id']]), None)
    if v and 'youtube' in v:
        return reply('<html><head><title>%s</title></head><body><embed src="http://www.youtube.com/v/%s&hl=en">'
                     '</embed></body></html>' % (escape(v['title']), v['youtube']))
    if v:
        return reply('<html><head><meta name="description" content="%s"><link rel="canonical" href="%s"></head>'
                     '<body><span class="bookmark_text">%s</span></body></html>'
                     % (escape(v['description']), page_url(v), escape(v['title'])))
